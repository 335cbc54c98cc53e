// Stand-in for Unity's device access: Input (the pointer), SystemInfo and the Android Java bridge
// (AndroidJavaClass/AndroidJavaObject), which prints what it would call; device id lookups give this machine's id.
using System;
using System.IO;

namespace UnityEngine
{
	public static partial class Input
	{
		// Where the pointer (the last touch) is, in screen pixels; the host sets it.
		public static Vector3 mousePosition { get; set; }
	}

	public static partial class SystemInfo
	{
		public static string deviceModel => "Stand-in device";
		public static string operatingSystem => Environment.OSVersion.ToString();

		// This machine's id: env GAME_DEVICE_ID if set, else /etc/machine-id, else the host name.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				try { if (File.Exists("/etc/machine-id")) id = File.ReadAllText("/etc/machine-id").Trim(); } catch (IOException) { }
				return string.IsNullOrEmpty(id) ? Environment.MachineName : id;
			}
		}
	}

	public partial class AndroidJavaObject : IDisposable
	{
		public string className { get; }
		// An object that a Java field holds (nothing is made on the Java side).
		internal AndroidJavaObject(string className, bool held) { this.className = className; }
		public void Dispose() { }
		public override string ToString() => className;

		// Answers for the Java calls the scripts make: a device id lookup gives this machine's id,
		// a static field gives an object standing for it; anything else prints and gives the default.
		protected static T Answer<T>(string what, string method, object[] args)
		{
			Console.WriteLine("AndroidJava: " + what + "." + method + "(" + string.Join(", ", args) + ")");
			if (typeof(T) == typeof(string) && method.IndexOf("DeviceId", StringComparison.OrdinalIgnoreCase) >= 0)
				return (T)(object)SystemInfo.deviceUniqueIdentifier;
			return default;
		}
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { Console.WriteLine("AndroidJavaClass: " + className); }
		public T GetStatic<T>(string fieldName)
		{
			Console.WriteLine("AndroidJava: " + className + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName, true);
			return default;
		}
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(className, methodName, args);
	}
}
