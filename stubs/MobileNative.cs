// Stand-in for the share plug-in (MobileNative), which opens the phone's share sheet: it prints the text.
public static class MobileNative {
	public static void ShareMessage(string message) => System.Console.WriteLine("[share] " + message);
}
