// Stand-in for the Android platform: the Java.Lang, Java.IO and Java.Interop types the app calls.
using System;
using System.Runtime.CompilerServices;

namespace Java.Lang
{
    /// <summary>
    /// Base of the objects that live on the Java side on a device.
    /// </summary>
    public class Object
    {
    }

    /// <summary>
    /// A piece of work handed to the platform, e.g. an animation's end action.
    /// </summary>
    public class Runnable : Object
    {
        private readonly Action action;

        public Runnable(Action handler)
        {
            this.action = handler;
        }

        public void Run()
        {
            this.action();
        }
    }

    /// <summary>
    /// The class of a .NET type, as a component name refers to it.
    /// </summary>
    public sealed class Class : Object
    {
        private Class(Type type)
        {
            this.Type = type;
        }

        public string Name => this.Type.FullName;

        internal Type Type { get; }

        public static Class FromType(Type type)
        {
            return new Class(type);
        }
    }

    /// <summary>
    /// java.lang.System; the app names it only in an alias.
    /// </summary>
    public static class JavaSystem
    {
    }

    public static class Math
    {
        /// <summary>
        /// Java's Math.round(float): the closest int, halves rounded up.
        /// </summary>
        public static int Round(float a)
        {
            return (int)System.Math.Floor(a + 0.5f);
        }
    }

    /// <summary>
    /// A thread; one object per .NET thread, so two reads on one thread compare equal.
    /// </summary>
    public sealed class Thread : Object
    {
        private static readonly ConditionalWeakTable<System.Threading.Thread, Thread> THREADS = new ConditionalWeakTable<System.Threading.Thread, Thread>();

        private Thread()
        {
        }

        public static Thread CurrentThread()
        {
            return Of(System.Threading.Thread.CurrentThread);
        }

        internal static Thread Of(System.Threading.Thread thread)
        {
            return THREADS.GetValue(thread, t => new Thread());
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string path;

        public File(string pathname)
        {
            this.path = pathname;
        }

        public string AbsolutePath => System.IO.Path.GetFullPath(this.path);
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Marks a method that Java code may call by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
    }
}
