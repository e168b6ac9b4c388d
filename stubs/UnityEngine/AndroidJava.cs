// Stand-in for Unity's engine (UnityEngine): the Android bridge as a device stand-in; each call is printed and recorded, nothing runs.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every constructor and call, as "ClassName.Method(arg1, arg2)".</summary>
		public static readonly List<string> Calls = new List<string>();

		readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			Record("new " + className, args);
		}

		internal AndroidJavaObject(string className) { m_ClassName = className; }

		/// <summary>Records "ClassName.name(args)" (a field read without the brackets) and prints it.</summary>
		internal static void Record(string name, object[] args)
		{
			string call = name;
			if (args != null)
			{
				List<string> parts = new List<string>();
				foreach (object a in args)
					parts.Add(a == null ? "null" : Convert.ToString(a, CultureInfo.InvariantCulture));
				call += "(" + string.Join(", ", parts) + ")";
			}
			Calls.Add(call);
			Console.WriteLine("Android: " + call);
		}

		public void Call(string methodName, params object[] args) { Record(m_ClassName + "." + methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			Record(m_ClassName + "." + methodName, args);
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args) { Record(m_ClassName + "." + methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Record(m_ClassName + "." + methodName, args);
			return default(T);
		}

		/// <summary>An object field (e.g. UnityPlayer.currentActivity) comes back as an object named by the field.</summary>
		public T GetStatic<T>(string fieldName)
		{
			Record(m_ClassName + "." + fieldName, null);
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
			return default(T);
		}

		public void Dispose() { }

		public override string ToString() { return m_ClassName; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
			Record("new AndroidJavaClass", new object[] { className });
		}
	}
}
