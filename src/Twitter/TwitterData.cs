/*
 * Plain holders for Twitter token responses: a token and secret, plus the user ID and screen name
 * for the access token.
 */
using UnityEngine;

namespace Twitter
{
	#region Data Holders
	
	public class RequestTokenResponse
	{
		public string Token { get; set; }
		public string TokenSecret { get; set; }
	}
	
	public class AccessTokenResponse
	{
		public string Token { get; set; }
		public string TokenSecret { get; set; }
		public string UserId { get; set; }
		public string ScreenName { get; set; }
	}
	
	#endregion
}
