// Stand-in for the Twitter web API used for PIN sign-in and tweets: no network. Each request
// answers a frame later, like a real one. A request token gets a PIN of random digits, shown when
// its authorization page is opened, and only that PIN gets an access token.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Twitter
{
	public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);
	public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);
	public delegate void PostTweetCallback(bool success);
	
	public static class API
	{
		const string Site = "https://api.twitter.example";
		
		static int requestCount;
		/// <summary>
		/// The PIN issued for each request token not yet exchanged.
		/// </summary>
		static Dictionary<string, string> pins = new Dictionary<string, string>();
		
		public static IEnumerator GetRequestToken(string consumerKey, string consumerSecret, RequestTokenCallback callback)
		{
			yield return null;
			
			requestCount++;
			RequestTokenResponse response = new RequestTokenResponse();
			response.Token = "request-token-" + requestCount;
			response.TokenSecret = "request-secret-" + Digits(8);
			pins[response.Token] = Digits(7);
			callback(true, response);
		}
		
		public static void OpenAuthorizationPage(string requestToken)
		{
			Application.OpenURL(Site + "/oauth/authorize?oauth_token=" + requestToken);
			string pin;
			if (requestToken != null && pins.TryGetValue(requestToken, out pin))
			{
				Debug.Log("Twitter: the authorization page shows the PIN " + pin);
			}
			else
			{
				Debug.Log("Twitter: the authorization page knows no such request token");
			}
		}
		
		public static IEnumerator GetAccessToken(string consumerKey, string consumerSecret, string requestToken, string pin, AccessTokenCallback callback)
		{
			yield return null;
			
			string issued;
			if (requestToken == null || pin == null || !pins.TryGetValue(requestToken, out issued) || issued != pin.Trim())
			{
				Debug.Log("Twitter: wrong PIN for " + requestToken);
				callback(false, null);
				yield break;
			}
			
			// A request token is exchanged only once.
			pins.Remove(requestToken);
			AccessTokenResponse response = new AccessTokenResponse();
			response.Token = "access-token-" + Digits(8);
			response.TokenSecret = "access-secret-" + Digits(8);
			response.UserId = "2000001";
			response.ScreenName = "standin_player";
			callback(true, response);
		}
		
		/// <summary>
		/// Any access token with a token and a secret counts as signed in, since one saved before a
		/// restart is not known to this process.
		/// </summary>
		public static IEnumerator PostTweet(string message, string consumerKey, string consumerSecret, AccessTokenResponse accessToken, PostTweetCallback callback)
		{
			yield return null;
			
			if (accessToken == null || string.IsNullOrEmpty(accessToken.Token) || string.IsNullOrEmpty(accessToken.TokenSecret))
			{
				Debug.Log("Twitter: tweet refused, not signed in");
				callback(false);
				yield break;
			}
			
			Debug.Log("Twitter: @" + accessToken.ScreenName + " tweeted (" + Site + "/1.1/statuses/update.json):\n" + message);
			callback(true);
		}
		
		static string Digits(int count)
		{
			string digits = "";
			for (int i = 0; i < count; i++)
			{
				digits += Random.Range(0, 10);
			}
			return digits;
		}
	}
}
