/*
 * Maps each storage type to a folder under the app's external files directory, so the shared file
 * manager base resolves every path through GetLocalStoragePath.
 */
using System;
using System.IO;
using Android.Content;
using QuaviLio.SatoriReader.Mobile.Engine;

#nullable disable warnings

namespace SatoriReaderMobile.Droid
{
    public class AndroidSimpleFileManager : SimpleFileManagerBase
    {
        private string persistentRoot;
        private string clearableRoot;
        private string tempRoot;

        public AndroidSimpleFileManager(Context context)
        {
            // The three roots are only computed as strings here, and the constructor creates no
            // directories. The null-forgiving operator assumes external storage is present.
            var root = context.GetExternalFilesDir(null)!.AbsolutePath;
            persistentRoot = Path.Combine(root, "persistent");
            clearableRoot = Path.Combine(root, "cache");
            tempRoot = Path.Combine(root, "temp");
        }

        public override string GetLocalStoragePath(SimpleFileManagerStorageType type)
        {
            switch (type)
            {
                case SimpleFileManagerStorageType.Persistent:
                // Every overload without a storage type passes Default.
                case SimpleFileManagerStorageType.Default:
                    return persistentRoot;
                case SimpleFileManagerStorageType.Temp:
                    return tempRoot;
                case SimpleFileManagerStorageType.Clearable:
                    return clearableRoot;
                // Any other enum value throws instead of falling back to one of the folders.
                default:
                    throw new Exception("Unknown storage type: " + type.ToString());
            }
        }
    }
}
