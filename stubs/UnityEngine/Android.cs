// Stand-in for the Unity engine: the Android bridge. Each Java class is a C# class of the same full name that the
// host registered (UnityEngine.StandIn.Host.RegisterJavaClass); calls, static calls and static fields reach its
// members by name, and an object that a call returns comes back as an AndroidJavaObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class AndroidJavaObject {
		internal static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

		internal readonly Type javaClass;
		internal readonly object instance;

		internal AndroidJavaObject(Type javaClass, object instance) {
			this.javaClass = javaClass;
			this.instance = instance;
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }
		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, false, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, true, args)); }

		public T Get<T>(string fieldName) {
			FieldInfo f = javaClass.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public);
			if (f == null) throw new MissingFieldException(javaClass.FullName, fieldName);
			return Wrap<T>(f.GetValue(instance));
		}

		public T GetStatic<T>(string fieldName) {
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public;
			FieldInfo f = javaClass.GetField(fieldName, flags);
			if (f != null) return Wrap<T>(f.GetValue(null));
			PropertyInfo p = javaClass.GetProperty(fieldName, flags);
			if (p == null) throw new MissingFieldException(javaClass.FullName, fieldName);
			return Wrap<T>(p.GetValue(null));
		}

		object Invoke(string name, bool isStatic, object[] args) {
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			MethodInfo m = javaClass.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m == null) throw new MissingMethodException(javaClass.FullName, name);
			object[] passed = args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
			try {
				return m.Invoke(isStatic ? null : instance, passed);
			} catch (TargetInvocationException e) {
				throw e.InnerException;
			}
		}

		static T Wrap<T>(object value) {
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
			}
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(Find(className), null) { }

		static Type Find(string className) {
			if (classes.TryGetValue(className, out Type t)) return t;
			throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
		}
	}
}
