// Stand-in for the Android platform: the Android.Runtime glue and Android.Annotation attributes the app calls.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    /// <summary>
    /// On a device this renumbers the resource ids of referenced libraries; the app here has none,
    /// so the ids of its Resource class stand as written.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    /// <summary>
    /// A list handed across to Java code.
    /// </summary>
    public class JavaList<T> : List<T>
    {
    }
}

namespace Android.Annotation
{
    /// <summary>
    /// Marks code meant for devices from this API level on.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute
    {
        public int Value { get; set; }
    }
}
