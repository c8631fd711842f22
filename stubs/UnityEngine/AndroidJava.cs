// Stand-in for Unity's Android Java bridge: AndroidJavaObject, AndroidJavaClass, AndroidJNIHelper,
// AndroidJNI and jvalue. Written from the game's call sites only (FlurryAgent.cs, TapjoyManager.cs,
// InAppBillingManager.cs).
//
// The Java side (Flurry analytics, Tapjoy offers, the billing plug-in, UnityPlayer) is not here.
// Each call that returns nothing prints one line: the bridge class and call, then the Java class or
// object, the method and its arguments, e.g.
//   AndroidJavaClass.CallStatic com.flurry.android.FlurryAgent.logEvent("Start game")
// Calls that return a value print nothing and answer the type's default (false, 0, null), except
// that a call answering an AndroidJavaObject (or AndroidJavaClass) answers a new stand-in named
// after the call, so chained calls keep working. So billing's BuyItem answers false: unpaid.
// Creating and disposing objects prints nothing.
//
// The raw JNI route the game uses to fill a java.util.HashMap (GetRawObject, GetMethodID,
// CreateJNIArgArray, AndroidJNI.CallObjectMethod with "put") records the pair in the stand-in map,
// so the map shows its entries when it is later printed as an argument.
#nullable disable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// One JNI call argument. Which field is meant depends on the method's signature.
	/// </summary>
	// Unity's own lower-case name, which the game's calls rely on.
#pragma warning disable CS8981
	public struct jvalue
	{
		public bool z;
		public sbyte b;
		public char c;
		public short s;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}
#pragma warning restore CS8981

	/// <summary>
	/// A Java object reached from C#.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		// The Java class name, or for a stand-in answered by a call, the call it came from.
		protected string javaName;
		private object[] constructorArgs;
		private List<KeyValuePair<string, string>> mapEntries;
		private IntPtr rawObject = IntPtr.Zero;
		private IntPtr rawClass = IntPtr.Zero;

		public AndroidJavaObject(string className, params object[] args)
		{
			javaName = className;
			constructorArgs = args ?? new object[0];
		}

		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("AndroidJavaObject.Call " + javaName + "." + methodName + "(" + JavaBridge.FormatArgs(args) + ")");
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return JavaBridge.Answer<ReturnType>(javaName + "." + methodName + "(" + JavaBridge.FormatArgs(args) + ")");
		}

		public IntPtr GetRawObject()
		{
			if (rawObject == IntPtr.Zero)
				rawObject = JavaBridge.Register(this);
			return rawObject;
		}

		public IntPtr GetRawClass()
		{
			if (rawClass == IntPtr.Zero)
				rawClass = JavaBridge.Register(new JavaBridge.RawClass(javaName));
			return rawClass;
		}

		public void Dispose()
		{
			JavaBridge.Release(rawObject);
			JavaBridge.Release(rawClass);
			rawObject = IntPtr.Zero;
			rawClass = IntPtr.Zero;
		}

		// Called by AndroidJNI.CallObjectMethod for a "put" with two arguments.
		internal void Put(string key, string value)
		{
			if (mapEntries == null)
				mapEntries = new List<KeyValuePair<string, string>>();
			mapEntries.RemoveAll(entry => entry.Key == key);
			mapEntries.Add(new KeyValuePair<string, string>(key, value));
		}

		/// <summary>
		/// How the object reads as an argument: a java.lang.String made from one value reads as that
		/// quoted text, a filled map as name{key=value, ...}, anything else as its name.
		/// </summary>
		public override string ToString()
		{
			if (javaName == "java.lang.String" && constructorArgs.Length == 1)
				return JavaBridge.FormatArg(constructorArgs[0]);

			StringBuilder text = new StringBuilder(javaName);
			if (constructorArgs.Length > 0)
				text.Append("(").Append(JavaBridge.FormatArgs(constructorArgs)).Append(")");
			if (mapEntries != null)
			{
				text.Append("{");
				for (int index = 0; index < mapEntries.Count; index++)
				{
					if (index > 0)
						text.Append(", ");
					text.Append(mapEntries[index].Key).Append("=").Append(mapEntries[index].Value);
				}
				text.Append("}");
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// A Java class reached from C#, for its static members.
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Console.WriteLine("AndroidJavaClass.CallStatic " + javaName + "." + methodName + "(" + JavaBridge.FormatArgs(args) + ")");
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return JavaBridge.Answer<ReturnType>(javaName + "." + methodName + "(" + JavaBridge.FormatArgs(args) + ")");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return JavaBridge.Answer<FieldType>(javaName + "." + fieldName);
		}
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			return JavaBridge.Register(new JavaBridge.RawMethod(methodName, signature));
		}

		/// <summary>
		/// bool, sbyte/byte, char, short, int, long, float and double fill their jvalue field;
		/// strings and AndroidJavaObjects fill l with a raw reference; null gives a zero l.
		/// </summary>
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			if (args == null)
				return new jvalue[0];

			jvalue[] values = new jvalue[args.Length];
			for (int index = 0; index < args.Length; index++)
			{
				object arg = args[index];
				if (arg is bool) values[index].z = (bool)arg;
				else if (arg is sbyte) values[index].b = (sbyte)arg;
				else if (arg is byte) values[index].b = unchecked((sbyte)(byte)arg);
				else if (arg is char) values[index].c = (char)arg;
				else if (arg is short) values[index].s = (short)arg;
				else if (arg is int) values[index].i = (int)arg;
				else if (arg is long) values[index].j = (long)arg;
				else if (arg is float) values[index].f = (float)arg;
				else if (arg is double) values[index].d = (double)arg;
				else if (arg is AndroidJavaObject) values[index].l = ((AndroidJavaObject)arg).GetRawObject();
				else if (arg != null) values[index].l = JavaBridge.Register(arg);
			}
			return values;
		}
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// Answers a zero reference. A "put" with two arguments on a stand-in object is recorded
		/// in it (see AndroidJavaObject.ToString).
		/// </summary>
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject target = JavaBridge.Lookup(obj) as AndroidJavaObject;
			JavaBridge.RawMethod method = JavaBridge.Lookup(methodID) as JavaBridge.RawMethod;
			if (target != null && method != null && method.name == "put" && args != null && args.Length == 2)
				target.Put(JavaBridge.Describe(args[0].l), JavaBridge.Describe(args[1].l));
			return IntPtr.Zero;
		}
	}

	/// <summary>
	/// What the stand-ins share: the table of raw references and the printing of arguments.
	/// </summary>
	internal static class JavaBridge
	{
		internal class RawClass
		{
			public readonly string name;

			public RawClass(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				return name;
			}
		}

		internal class RawMethod
		{
			public readonly string name;
			public readonly string signature;

			public RawMethod(string name, string signature)
			{
				this.name = name;
				this.signature = signature;
			}

			public override string ToString()
			{
				return name + signature;
			}
		}

		private static readonly object gate = new object();
		private static readonly Dictionary<long, object> references = new Dictionary<long, object>();
		private static long lastReference;

		// Raw references made for string arguments are never released, as a local reference
		// table would be by the Java side; the game makes a handful per logged event.
		internal static IntPtr Register(object target)
		{
			lock (gate)
			{
				lastReference++;
				references[lastReference] = target;
				return new IntPtr(lastReference);
			}
		}

		internal static void Release(IntPtr reference)
		{
			if (reference == IntPtr.Zero)
				return;
			lock (gate)
			{
				references.Remove(reference.ToInt64());
			}
		}

		internal static object Lookup(IntPtr reference)
		{
			lock (gate)
			{
				object target;
				references.TryGetValue(reference.ToInt64(), out target);
				return target;
			}
		}

		// The text of a raw reference as an argument; a released or zero one reads as null.
		internal static string Describe(IntPtr reference)
		{
			return FormatArg(Lookup(reference));
		}

		internal static ReturnType Answer<ReturnType>(string call)
		{
			Type type = typeof(ReturnType);
			if (type == typeof(AndroidJavaClass))
				return (ReturnType)(object)new AndroidJavaClass(call);
			if (type == typeof(AndroidJavaObject))
				return (ReturnType)(object)new AndroidJavaObject(call);
			return default(ReturnType);
		}

		internal static string FormatArgs(object[] args)
		{
			if (args == null)
				return string.Empty;

			StringBuilder text = new StringBuilder();
			for (int index = 0; index < args.Length; index++)
			{
				if (index > 0)
					text.Append(", ");
				text.Append(FormatArg(args[index]));
			}
			return text.ToString();
		}

		internal static string FormatArg(object arg)
		{
			if (arg == null)
				return "null";
			if (arg is string)
				return "\"" + arg + "\"";
			if (arg is bool)
				return (bool)arg ? "true" : "false";
			if (arg is IFormattable)
				return ((IFormattable)arg).ToString(null, CultureInfo.InvariantCulture);
			return arg.ToString();
		}
	}
}
