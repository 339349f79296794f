// Stand-in for the print helper of the Google Play Games plugin: every line the platform stand-in
// prints goes through here, marked as coming from it.
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
	internal static class Logger
	{
		internal static void Print(string message)
		{
			Debug.Log("[Play Games] " + message);
		}
	}
}
