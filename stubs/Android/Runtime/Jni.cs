// Stand-in for the Android.Runtime JNI surface that generated binding code calls: JNIEnv, JValue,
// handle ownership, [Register], JNINativeWrapper and JavaList. The calls are dispatched by
// JavaSide to Java classes written in C#.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    /// <summary>
    /// An object that has a Java side reachable by handle.
    /// </summary>
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    /// <summary>
    /// One JNI argument or result: a primitive or an object handle in the same 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] internal bool z;
        [FieldOffset(0)] internal sbyte b;
        [FieldOffset(0)] internal char c;
        [FieldOffset(0)] internal short s;
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal float f;
        [FieldOffset(0)] internal double d;
        [FieldOffset(0)] internal IntPtr l;

        public JValue(bool value) : this() { z = value; }
        public JValue(sbyte value) : this() { b = value; }
        public JValue(char value) : this() { c = value; }
        public JValue(short value) : this() { s = value; }
        public JValue(int value) : this() { i = value; }
        public JValue(long value) : this() { j = value; }
        public JValue(float value) : this() { f = value; }
        public JValue(double value) : this() { d = value; }
        public JValue(IntPtr value) : this() { l = value; }
        public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }
    }

    /// <summary>
    /// Names the Java class, method or field a managed member stands for. On a Java class written
    /// in C# for JavaSide it names what that C# member implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// The delegate Java calls for a managed override; JavaSide invokes it directly.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            // Returns the same delegate it is given, unlike Xamarin.Android, which wraps it so
            // that an exception thrown by the managed callback is caught and handed to Java
            // instead of crossing the native boundary.
            return dlg;
        }
    }

    /// <summary>
    /// Converts between managed lists and java.util.List handles.
    /// </summary>
    public static class JavaList<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            // The transfer argument is ignored here. In Xamarin.Android, a handle passed with
            // TransferLocalRef or TransferGlobalRef is released once the list has been read.
            if (handle == IntPtr.Zero)
                return null;
            var list = new List<T>();
            foreach (var item in (IList)JavaSide.ValueOf(handle))
                list.Add((T)JavaSide.GetObject(JavaSide.HandleOfValue(item), typeof(T)));
            return list;
        }

        public static IntPtr ToLocalJniHandle(IList<T> items)
        {
            if (items == null)
                return IntPtr.Zero;
            var list = new List<object>();
            foreach (var item in items)
                list.Add(item is IJavaObject o ? JavaSide.ValueOf(o.Handle) : item);
            return JavaSide.NewLocal(list);
        }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Resource ids are fixed in this stand-in, so there is nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>
        /// Raised for an exception that escapes work run on the main thread.
        /// </summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static bool Raise(Exception e)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null)
                return false;
            var args = new RaiseThrowableEventArgs(e);
            handler(null, args);
            return args.Handled;
        }
    }

    /// <summary>
    /// The JNI calls of generated binding code. Class, method and field ids are handles into
    /// JavaSide's table; calls go to the registered Java class or, for a managed subclass, back to
    /// its override.
    /// </summary>
    public static unsafe class JNIEnv
    {
        /// <summary>
        /// A fixed non-zero value in this stub, unlike Xamarin.Android, where it is the JNIEnv
        /// pointer of the calling thread.
        /// </summary>
        public static IntPtr Handle => (IntPtr)1;

        public static IntPtr FindClass(string classname)
        {
            return JavaSide.FindClass(classname);
        }

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
                cachedJniClassHandle = JavaSide.FindClass(classname);
            return cachedJniClassHandle;
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            return JavaSide.GetMethodID(kls, name, signature, false);
        }

        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature)
        {
            return JavaSide.GetMethodID(kls, name, signature, true);
        }

        public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature)
        {
            return JavaSide.GetStaticFieldID(kls, name, signature);
        }

        public static sbyte GetStaticByteField(IntPtr kls, IntPtr fieldID)
        {
            return Convert.ToSByte(JavaSide.GetStaticField(fieldID));
        }

        public static IntPtr GetStaticObjectField(IntPtr kls, IntPtr fieldID)
        {
            return JavaSide.HandleOfValue(JavaSide.GetStaticField(fieldID));
        }

        public static void SetStaticField(IntPtr kls, IntPtr fieldID, sbyte val)
        {
            JavaSide.SetStaticField(fieldID, val);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod)
        {
            JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, null);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, parms);
        }

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod)
        {
            JavaSide.Invoke(jobject, jclass, jmethod, null);
        }

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            JavaSide.Invoke(jobject, jclass, jmethod, parms);
        }

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod)
        {
            return JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, null).z;
        }

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            return JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, parms).z;
        }

        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod)
        {
            return JavaSide.Invoke(jobject, jclass, jmethod, null).z;
        }

        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            return JavaSide.Invoke(jobject, jclass, jmethod, parms).z;
        }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            return JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, parms).i;
        }

        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            return JavaSide.Invoke(jobject, jclass, jmethod, parms).i;
        }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod)
        {
            return JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, null).l;
        }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            return JavaSide.Invoke(jobject, IntPtr.Zero, jmethod, parms).l;
        }

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod)
        {
            return JavaSide.Invoke(IntPtr.Zero, jclass, jmethod, null).l;
        }

        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            return JavaSide.Invoke(IntPtr.Zero, jclass, jmethod, parms).l;
        }

        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, JValue* parms)
        {
            JavaSide.Invoke(IntPtr.Zero, jclass, jmethod, parms);
        }

        /// <summary>
        /// Allocates the Java object of a managed subclass; FinishCreateInstance runs the Java
        /// constructor.
        /// </summary>
        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters)
        {
            return JavaSide.NewManagedSubclassObject(type);
        }

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
        {
            JavaSide.Construct(instance, IntPtr.Zero, jniCtorSignature, constructorParameters);
        }

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
        {
            return JavaSide.NewObject(jclass);
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
        {
            JavaSide.Construct(instance, constructorId, null, constructorParameters);
        }

        public static IntPtr NewString(string text)
        {
            return text == null ? IntPtr.Zero : JavaSide.NewLocal(text);
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            // The transfer argument is ignored here. In Xamarin.Android, GetString deletes a
            // reference passed with TransferLocalRef or TransferGlobalRef after reading it.
            return value == IntPtr.Zero ? null : (string)JavaSide.ValueOf(value);
        }

        public static IntPtr NewArray(byte[] array)
        {
            return array == null ? IntPtr.Zero : JavaSide.NewLocal(array.Clone());
        }

        public static void CopyArray(byte[] src, IntPtr dest)
        {
            var java = (byte[])JavaSide.ValueOf(dest);
            Array.Copy(src, java, Math.Min(src.Length, java.Length));
        }

        public static void CopyArray(IntPtr src, byte[] dest)
        {
            var java = (byte[])JavaSide.ValueOf(src);
            Array.Copy(java, dest, Math.Min(java.Length, dest.Length));
        }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            // The transfer argument is ignored here too, so no reference is released, whereas
            // Xamarin.Android releases a transferred reference once the array has been copied out.
            if (array_ptr == IntPtr.Zero)
                return null;
            var java = (IList)JavaSide.ValueOf(array_ptr);
            var result = Array.CreateInstance(element_type, java.Count);
            for (var i = 0; i < java.Count; i++)
            {
                var item = java[i];
                result.SetValue(typeof(IJavaObject).IsAssignableFrom(element_type)
                    ? JavaSide.GetObject(JavaSide.HandleOfValue(item), element_type)
                    : item, i);
            }
            return result;
        }

        public static void DeleteLocalRef(IntPtr jobject)
        {
            JavaSide.DeleteLocal(jobject);
        }
    }
}
