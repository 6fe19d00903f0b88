// Stand-in for the content manager's plug-in binding: the scripts' messages to the Android side
// ("command###argument"), handed to the native-layer stand-in (stubs/Android/NativeActivity.cs).
public static class ZenvirixCMSBinding
{
	public static void sendMessage(string message)
	{
		UnityEngine.Android.NativeActivity.Call("sendMessage", new[] { message });
	}
}
