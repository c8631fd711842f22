// Stand-in for HeyzapLib, the Heyzap check-in service that HeyzapManager calls. Written from the
// game's call sites only: the service is not here, so every call prints one line with its
// arguments.
#nullable disable
using System;

public static class HeyzapLib
{
	public static void Load(bool flag)
	{
		Console.WriteLine("HeyzapLib.Load " + flag);
	}

	public static void Checkin(string message)
	{
		Console.WriteLine("HeyzapLib.Checkin \"" + message + "\"");
	}
}
