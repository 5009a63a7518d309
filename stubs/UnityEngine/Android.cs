// Stand-in for Unity's Android bridge: off Android it throws, as Unity does.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new PlatformNotSupportedException("AndroidJavaObject is only available on Android");
		}

		public T GetStatic<T>(string fieldName) => default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
