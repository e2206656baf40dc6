// Stand-in for the java.lang types the Android parts use: Object (the managed peer of a Java
// object), Class and reflection, Enum, Thread, strings and the exception types JNI raises.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// A managed peer of a Java object. An object made in C# with the parameterless constructor
    /// (an Android stand-in object or a plain subclass) is its own Java object; a bound class is
    /// made on a handle, or for a managed subclass of it by the binding constructor.
    /// </summary>
    public class Object : IJavaObject, IDisposable
    {
        IntPtr handle;
        readonly bool ownJavaObject;

        public Object()
        {
            ownJavaObject = true;
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero && ownJavaObject)
                    handle = JavaSide.Intern(this);
                return handle;
            }
        }

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual System.Type ThresholdType => typeof(Object);

        public Class Class => new Class(GetType());

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = value;
            if (value != IntPtr.Zero)
                JavaSide.Bind(value, this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            // The transfer argument is ignored here; Xamarin.Android uses it to release the handle
            // passed in.
            return (T)JavaSide.GetObject(handle, typeof(T));
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)JavaSide.GetObject(handle, typeof(T));
        }

        /// <summary>
        /// Forgets this peer; a later GetObject on its handle makes a new one.
        /// </summary>
        public void UnregisterFromRuntime()
        {
            if (handle != IntPtr.Zero)
                JavaSide.Unbind(handle, this);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Nothing is released here, unlike Xamarin.Android, where disposing deletes the peer's JNI
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value;
        }
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Thread : Object
    {
        readonly Action runnable;

        public Thread(Action runnable)
        {
            this.runnable = runnable;
        }

        protected Thread(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void Start()
        {
            // The thread runs as a background thread and so never keeps the process alive, unlike
            // a Java thread, which by default does.
            new System.Threading.Thread(() => runnable()) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// The Java class of a managed object; its methods are the members carrying [Register].
    /// </summary>
    public sealed class Class : Object
    {
        readonly System.Type type;

        internal Class(System.Type type)
        {
            this.type = type;
        }

        public string SimpleName => type.Name;

        public string Name => type.FullName;

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            // Methods match on their [Register] name and parameter count alone, private ones
            // included, unlike Java's getMethod, which matches exact parameter types among public
            // methods.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<RegisterAttribute>()?.Name == name
                    && m.GetParameters().Length == (parameterTypes?.Length ?? 0));
            if (method == null)
                throw new NoSuchMethodException(name);
            return new Reflect.Method(method);
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class Error : Throwable
    {
        public Error(string message) : base(message)
        {
        }
    }

    public class NoClassDefFoundError : Error
    {
        public NoClassDefFoundError(string message) : base(message)
        {
        }
    }

    public class NoSuchMethodError : Error
    {
        public NoSuchMethodError(string message) : base(message)
        {
        }
    }

    public class NoSuchFieldError : Error
    {
        public NoSuchFieldError(string message) : base(message)
        {
        }
    }

    public class NoSuchMethodException : Exception
    {
        public NoSuchMethodException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly MethodInfo method;

        internal Method(MethodInfo method)
        {
            this.method = method;
        }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            try
            {
                return method.Invoke(method.IsStatic ? null : obj, args) as Java.Lang.Object;
            }
            catch (TargetInvocationException e)
            {
                // The invoked method's own exception is rethrown as is, unlike Java, which wraps
                // it in InvocationTargetException.
                throw e.InnerException;
            }
        }
    }
}
