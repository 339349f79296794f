using System.Reflection;

/// <summary>
/// The game's bridge to the app's version: the version the build file sets for the game's assembly.
/// </summary>
public static class AppInfoBridge
{
	public static string AppVersionString()
	{
		return typeof(AppInfoBridge).Assembly.GetName().Version.ToString(3);
	}
}
