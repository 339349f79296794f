// Stand-in for the Facebook sign-in and feed SDK: Login signs in a stand-in user at once, and Feed
// prints the post instead of sending it. Every callback reports success.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
	
	public class FBResult
	{
		internal FBResult(string text)
		{
			Text = text;
		}
		
		/// <summary>
		/// Null: this stand-in never fails.
		/// </summary>
		public string Error { get; private set; }
		public string Text { get; private set; }
	}
	
	public static class FB
	{
		static int postCount;
		
		public static bool IsLoggedIn { get; private set; }
		public static string UserId { get; private set; }
		
		/// <summary>
		/// onHideUnity and authResponse are ignored here; the real SDK calls onHideUnity when a
		/// Facebook dialog covers the game and again when it closes.
		/// </summary>
		public static void Init(InitDelegate onInit, HideUnityDelegate onHideUnity, string authResponse)
		{
			Debug.Log("FB: initialized");
			if (onInit != null)
			{
				onInit();
			}
		}
		
		public static void Login(string scope, FacebookDelegate callback)
		{
			IsLoggedIn = true;
			UserId = "100000000000001";
			Debug.Log("FB: signed in as the stand-in user " + UserId + " (https://www.facebook.example/" + UserId + ")");
			if (callback != null)
			{
				callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\"}"));
			}
		}
		
		public static void Feed(string toId, string link, string name, string caption, string description, string picture,
			string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties,
			FacebookDelegate callback)
		{
			postCount++;
			Debug.Log("FB: feed post " + postCount + " on the wall of " + toId
				+ "\n    link: " + link
				+ "\n    name: " + name
				+ "\n    caption: " + caption
				+ "\n    description: " + description
				+ "\n    picture: " + picture);
			if (callback != null)
			{
				callback(new FBResult("{\"id\":\"" + toId + "_" + postCount + "\"}"));
			}
		}
	}
}
