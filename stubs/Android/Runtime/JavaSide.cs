// Stand-in for the Java virtual machine behind JNIEnv: the table of Java objects, classes and ids,
// Java classes written in C# registered by JNI name, and managed subclasses of bound classes whose
// overrides Java reaches through the binding's connectors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Android.Runtime
{
    /// <summary>
    /// The Java side of the JNI stand-in. A Java class is a C# class carrying
    /// [Register("jni/class/Name")]; its constructors, methods and static fields carry
    /// [Register("javaName", "jniSignature", "")] (fields: [Register("NAME")]), and a Java
    /// superclass is the nearest C# base class that carries [Register]. Register makes the class
    /// reachable by FindClass. Objects passed to it arrive as what Java sees: the C# object of a
    /// Java class written here, an Android stand-in object, a string, a byte[] or a list.
    /// </summary>
    public static class JavaSide
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object gate = new object();
        static long next = 0x1000;
        static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<string, JavaClass> unregistered = new Dictionary<string, JavaClass>();
        static readonly Dictionary<Type, JavaClass> subclasses = new Dictionary<Type, JavaClass>();
        static readonly Dictionary<string, Type> bound = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static readonly Dictionary<(object, string), object> lookups = new Dictionary<(object, string), object>();

        sealed class JavaClass
        {
            public string Name;
            public Type Impl;
            public Type Managed;
        }

        sealed class JavaObject
        {
            public JavaClass Class;
            public object Value;
            public Java.Lang.Object Peer;
            public bool Local;
        }

        sealed class MemberId
        {
            public string Name;
            public string Signature;
            public MemberInfo Member;
        }

        /// <summary>
        /// Makes a Java class written in C# reachable by its JNI name.
        /// </summary>
        public static void Register(Type javaClass)
        {
            var name = javaClass.GetCustomAttribute<RegisterAttribute>(false)?.Name
                ?? throw new ArgumentException(javaClass + " carries no [Register] with its JNI name.");
            lock (gate)
                classes[name] = new JavaClass { Name = name, Impl = javaClass };
        }

        /// <summary>
        /// A call made from the Java side on a Java object: dispatched virtually, so a managed
        /// subclass's override runs through its connector as on a device.
        /// </summary>
        public static object Call(object target, string name, string signature, params object[] args)
        {
            var self = HandleOfValue(target);
            var kinds = Parameters(signature);
            var argv = new JValue[kinds.Count];
            for (var i = 0; i < argv.Length; i++)
                argv[i] = ToJni(kinds[i], args[i]);
            var result = Dispatch(self, null, name, signature, argv);
            return FromJni(Return(signature), result, typeof(object));
        }

        internal static IntPtr FindClass(string name)
        {
            lock (gate)
            {
                if (!classes.TryGetValue(name, out var cls))
                    throw new Java.Lang.NoClassDefFoundError(name);
                return HandleOf(cls);
            }
        }

        internal static IntPtr GetMethodID(IntPtr kls, string name, string signature, bool isStatic)
        {
            var cls = ClassAt(kls);
            var member = Find(cls, name, signature, isStatic)
                ?? throw new Java.Lang.NoSuchMethodError(cls.Name + "." + name + signature);
            return (IntPtr)Cached(member, "id", () =>
            {
                lock (gate)
                    return Add(new MemberId { Name = name, Signature = signature, Member = member });
            });
        }

        internal static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature)
        {
            var cls = ClassAt(kls);
            for (var c = cls; c != null; c = Super(c))
            {
                var member = c.Impl?.GetMembers(All | BindingFlags.Static)
                    .FirstOrDefault(m => (m is FieldInfo || m is PropertyInfo) && m.GetCustomAttribute<RegisterAttribute>()?.Name == name);
                if (member != null)
                    return (IntPtr)Cached(member, "id", () =>
                    {
                        lock (gate)
                            return Add(new MemberId { Name = name, Signature = signature, Member = member });
                    });
            }
            throw new Java.Lang.NoSuchFieldError(cls.Name + "." + name);
        }

        internal static object GetStaticField(IntPtr fieldID)
        {
            var id = (MemberId)Entry(fieldID);
            return id.Member is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)id.Member).GetValue(null);
        }

        internal static void SetStaticField(IntPtr fieldID, object value)
        {
            var id = (MemberId)Entry(fieldID);
            if (id.Member is FieldInfo f)
                f.SetValue(null, Convert.ChangeType(value, f.FieldType));
            else
                ((PropertyInfo)id.Member).SetValue(null, Convert.ChangeType(value, ((PropertyInfo)id.Member).PropertyType));
        }

        internal static unsafe JValue Invoke(IntPtr self, IntPtr kls, IntPtr methodID, JValue* parms)
        {
            var id = (MemberId)Entry(methodID);
            var argv = new JValue[Parameters(id.Signature).Count];
            for (var i = 0; i < argv.Length; i++)
                argv[i] = parms[i];
            if (self == IntPtr.Zero)
                return CallJava((MethodBase)id.Member, null, id.Signature, argv);
            return Dispatch(self, kls == IntPtr.Zero ? null : ClassAt(kls), id.Name, id.Signature, argv);
        }

        /// <summary>
        /// Virtual dispatch starts at the object's own class; a nonvirtual call starts at the
        /// class given and never goes back into a managed override.
        /// </summary>
        static JValue Dispatch(IntPtr self, JavaClass start, string name, string signature, JValue[] argv)
        {
            var obj = ObjectAt(self);
            for (var c = start ?? obj.Class; c != null; c = Super(c))
            {
                if (c.Managed != null)
                {
                    var callback = start == null ? Connector(c.Managed, name, signature) : null;
                    if (callback != null)
                        return CallManaged(callback, self, signature, argv);
                    continue;
                }
                var method = Find(c, name, signature, false);
                if (method != null)
                    return CallJava(method, obj.Value, signature, argv);
            }
            throw new Java.Lang.NoSuchMethodError(name + signature);
        }

        internal static IntPtr NewManagedSubclassObject(Type type)
        {
            lock (gate)
            {
                if (!subclasses.TryGetValue(type, out var cls))
                    subclasses[type] = cls = new JavaClass { Name = "acw/" + type.FullName.Replace('.', '/'), Managed = type };
                return Add(new JavaObject { Class = cls });
            }
        }

        internal static IntPtr NewObject(IntPtr kls)
        {
            lock (gate)
                return Add(new JavaObject { Class = ClassAt(kls) });
        }

        /// <summary>
        /// Runs the Java constructor: the one the id names, or for a managed subclass the one of
        /// the nearest registered Java superclass with that signature.
        /// </summary>
        internal static void Construct(IntPtr instance, IntPtr constructorId, string signature, JValue[] argv)
        {
            var obj = ObjectAt(instance);
            MethodBase ctor = null;
            if (constructorId != IntPtr.Zero)
            {
                var id = (MemberId)Entry(constructorId);
                ctor = (MethodBase)id.Member;
                signature = id.Signature;
            }
            else
                for (var c = Super(obj.Class); c != null && ctor == null; c = Super(c))
                    ctor = Find(c, "<init>", signature, false);
            if (ctor == null)
                return;
            obj.Value = ((ConstructorInfo)ctor).Invoke(ToClr(ctor, signature, argv));
            lock (gate)
                handles[obj.Value] = instance;
        }

        internal static IntPtr NewLocal(object value)
        {
            lock (gate)
                return Add(new JavaObject { Value = value, Local = true });
        }

        internal static void DeleteLocal(IntPtr handle)
        {
            lock (gate)
                if (table.TryGetValue(handle, out var e) && e is JavaObject o && o.Local)
                    table.Remove(handle);
        }

        /// <summary>
        /// What the Java side sees for a handle.
        /// </summary>
        internal static object ValueOf(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            var obj = ObjectAt(handle);
            return obj.Value ?? obj.Peer;
        }

        internal static IntPtr HandleOfValue(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            if (value is IJavaObject jo)
                return jo.Handle;
            lock (gate)
            {
                if (handles.TryGetValue(value, out var h))
                    return h;
                if (value is string || value is IList)
                    return Add(new JavaObject { Value = value, Local = true });
                h = Add(new JavaObject { Class = ClassOfValue(value.GetType()), Value = value });
                handles[value] = h;
                return h;
            }
        }

        /// <summary>
        /// An Android stand-in object is its own Java object.
        /// </summary>
        internal static IntPtr Intern(Java.Lang.Object self)
        {
            lock (gate)
            {
                if (handles.TryGetValue(self, out var h))
                    return h;
                h = Add(new JavaObject { Class = ClassOfValue(self.GetType()), Value = self, Peer = self });
                handles[self] = h;
                return h;
            }
        }

        internal static void Bind(IntPtr handle, Java.Lang.Object peer)
        {
            lock (gate)
            {
                var obj = ObjectAt(handle);
                if (obj.Peer == null)
                    obj.Peer = peer;
                if (!handles.ContainsKey(peer))
                    handles[peer] = handle;
            }
        }

        internal static void Unbind(IntPtr handle, Java.Lang.Object peer)
        {
            lock (gate)
            {
                if (table.TryGetValue(handle, out var e) && e is JavaObject obj && obj.Peer == peer)
                    obj.Peer = null;
                handles.Remove(peer);
            }
        }

        /// <summary>
        /// The managed peer of a Java object: the existing one, or a new wrapper of the bound type
        /// registered for its class (an abstract type's Invoker), made with its (IntPtr,
        /// JniHandleOwnership) constructor.
        /// </summary>
        internal static object GetObject(IntPtr handle, Type want)
        {
            if (handle == IntPtr.Zero)
                return null;
            var obj = ObjectAt(handle);
            if (want.IsInstanceOfType(obj.Peer))
                return obj.Peer;
            if (want.IsInstanceOfType(obj.Value))
                return obj.Value;
            var type = want;
            for (var c = obj.Class; c != null; c = Super(c))
            {
                var t = BoundType(c.Name);
                if (t != null && want.IsAssignableFrom(t))
                {
                    type = t;
                    break;
                }
            }
            if (type.IsAbstract || type.IsInterface)
                type = type.Assembly.GetType(type.FullName + "Invoker") ?? throw new InvalidCastException("No invoker for " + type);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { handle, JniHandleOwnership.DoNotTransfer }, null);
        }

        static JValue CallJava(MethodBase method, object target, string signature, JValue[] argv)
        {
            var args = ToClr(method, signature, argv);
            try
            {
                var result = method.Invoke(method.IsStatic ? null : target, args);
                return ToJni(Return(signature), result);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object[] ToClr(MethodBase method, string signature, JValue[] argv)
        {
            var kinds = Parameters(signature);
            var ps = method.GetParameters();
            var args = new object[ps.Length];
            for (var i = 0; i < ps.Length; i++)
                args[i] = FromJni(kinds[i], argv[i], ps[i].ParameterType);
            return args;
        }

        /// <summary>
        /// Calls a managed override the way Java does: through the delegate the binding's connector
        /// returns, with object arguments as handles.
        /// </summary>
        static JValue CallManaged(Delegate callback, IntPtr self, string signature, JValue[] argv)
        {
            var kinds = Parameters(signature);
            var ps = callback.Method.GetParameters();
            var args = new object[ps.Length];
            args[0] = JNIEnv.Handle;
            args[1] = self;
            for (var i = 0; i < kinds.Count; i++)
                args[i + 2] = IsObject(kinds[i]) ? argv[i].l : FromJni(kinds[i], argv[i], ps[i + 2].ParameterType);
            try
            {
                var result = callback.DynamicInvoke(args);
                var kind = Return(signature);
                return IsObject(kind) ? new JValue((IntPtr)(result ?? IntPtr.Zero)) : ToJni(kind, result);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// The connector delegate of a bound method the managed type overrides, or null when the
        /// Java implementation runs.
        /// </summary>
        static Delegate Connector(Type managed, string name, string signature)
        {
            return (Delegate)Cached(managed, name + signature, () => FindConnector(managed, name, signature));
        }

        static Delegate FindConnector(Type managed, string name, string signature)
        {
            for (var b = managed.BaseType; b != null && b != typeof(Java.Lang.Object); b = b.BaseType)
            {
                if (!IsBound(b))
                    continue;
                foreach (var m in b.GetMethods(All | BindingFlags.Instance))
                {
                    var r = m.GetCustomAttribute<RegisterAttribute>();
                    if (r == null || r.Name != name || r.Signature != signature || string.IsNullOrEmpty(r.Connector))
                        continue;
                    var impl = managed.GetMethod(m.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, m.GetParameters().Select(p => p.ParameterType).ToArray(), null);
                    if (impl == null || IsBound(impl.DeclaringType))
                        return null;
                    return (Delegate)b.GetMethod(r.Connector, All | BindingFlags.Static).Invoke(null, null);
                }
            }
            return null;
        }

        /// <summary>
        /// Reflection results by owner and key, found once.
        /// </summary>
        static object Cached(object owner, string key, Func<object> find)
        {
            lock (gate)
                if (lookups.TryGetValue((owner, key), out var found))
                    return found;
            var result = find();
            lock (gate)
                lookups[(owner, key)] = result;
            return result;
        }

        static bool IsBound(Type t)
        {
            return t.GetCustomAttribute<RegisterAttribute>(false)?.DoNotGenerateAcw == true;
        }

        static MethodBase Find(JavaClass cls, string name, string signature, bool isStatic)
        {
            if (cls?.Impl == null)
                return null;
            return (MethodBase)Cached(cls, (isStatic ? "static " : "") + name + signature, () => FindUncached(cls, name, signature, isStatic));
        }

        static MethodBase FindUncached(JavaClass cls, string name, string signature, bool isStatic)
        {
            if (name == "<init>")
                return cls.Impl.GetConstructors(All | BindingFlags.Instance).FirstOrDefault(c =>
                    c.GetCustomAttribute<RegisterAttribute>()?.Signature == signature
                    || (signature == "()V" && c.GetParameters().Length == 0));
            return cls.Impl.GetMethods(All | (isStatic ? BindingFlags.Static : BindingFlags.Instance)).FirstOrDefault(m =>
                m.GetCustomAttribute<RegisterAttribute>() is RegisterAttribute r && r.Name == name && r.Signature == signature)
                ?? (isStatic ? null : Find(Super(cls), name, signature, false));
        }

        static JavaClass Super(JavaClass cls)
        {
            var type = cls.Managed ?? cls.Impl;
            for (var b = type?.BaseType; b != null; b = b.BaseType)
            {
                var name = b.GetCustomAttribute<RegisterAttribute>(false)?.Name;
                if (name == null)
                    continue;
                lock (gate)
                {
                    if (classes.TryGetValue(name, out var registered))
                        return registered;
                    if (!unregistered.TryGetValue(name, out var placeholder))
                        unregistered[name] = placeholder = new JavaClass { Name = name };
                    return placeholder;
                }
            }
            return null;
        }

        static JavaClass ClassOfValue(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var name = t.GetCustomAttribute<RegisterAttribute>(false)?.Name;
                lock (gate)
                    if (name != null && classes.TryGetValue(name, out var cls))
                        return cls;
            }
            return null;
        }

        static Type BoundType(string name)
        {
            lock (gate)
            {
                if (bound.TryGetValue(name, out var type))
                    return type;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && scanned.Add(a)))
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        if (IsBound(t) && !t.Name.EndsWith("Invoker"))
                            bound[t.GetCustomAttribute<RegisterAttribute>(false).Name] = t;
                }
                bound.TryGetValue(name, out type);
                return type;
            }
        }

        static object FromJni(char kind, JValue v, Type type)
        {
            object value;
            switch (kind)
            {
                case 'Z': value = v.z; break;
                case 'B': value = v.b; break;
                case 'C': value = v.c; break;
                case 'S': value = v.s; break;
                case 'I': value = v.i; break;
                case 'J': value = v.j; break;
                case 'F': value = v.f; break;
                case 'D': value = v.d; break;
                case 'V': return null;
                default: return ValueOf(v.l);
            }
            return type == typeof(object) || type == value.GetType() ? value : Convert.ChangeType(value, type);
        }

        static JValue ToJni(char kind, object value)
        {
            switch (kind)
            {
                case 'Z': return new JValue(Convert.ToBoolean(value));
                case 'B': return new JValue(Convert.ToSByte(value));
                case 'C': return new JValue(Convert.ToChar(value));
                case 'S': return new JValue(Convert.ToInt16(value));
                case 'I': return new JValue(Convert.ToInt32(value));
                case 'J': return new JValue(Convert.ToInt64(value));
                case 'F': return new JValue(Convert.ToSingle(value));
                case 'D': return new JValue(Convert.ToDouble(value));
                case 'V': return default;
                default: return new JValue(HandleOfValue(value));
            }
        }

        static bool IsObject(char kind)
        {
            return kind == 'L' || kind == '[';
        }

        /// <summary>
        /// The parameter kinds of a JNI signature, one letter each ('L' for any object, '[' for
        /// any array).
        /// </summary>
        static List<char> Parameters(string signature)
        {
            var kinds = new List<char>();
            for (var i = 1; signature[i] != ')'; i++)
            {
                var kind = signature[i];
                while (signature[i] == '[')
                    i++;
                if (signature[i] == 'L')
                    i = signature.IndexOf(';', i);
                kinds.Add(kind);
            }
            return kinds;
        }

        static char Return(string signature)
        {
            return signature[signature.IndexOf(')') + 1];
        }

        static IntPtr Add(object entry)
        {
            var h = (IntPtr)(next += 8);
            table[h] = entry;
            return h;
        }

        static IntPtr HandleOf(JavaClass cls)
        {
            if (!handles.TryGetValue(cls, out var h))
                handles[cls] = h = Add(cls);
            return h;
        }

        static object Entry(IntPtr handle)
        {
            lock (gate)
                return table.TryGetValue(handle, out var e) ? e : throw new ArgumentException("Invalid JNI handle 0x" + handle.ToString("x"));
        }

        static JavaObject ObjectAt(IntPtr handle)
        {
            return (JavaObject)Entry(handle);
        }

        static JavaClass ClassAt(IntPtr handle)
        {
            return (JavaClass)Entry(handle);
        }
    }
}
