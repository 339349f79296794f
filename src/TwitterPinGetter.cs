/*
 * Posts a score to Twitter through a PIN-based OAuth flow. On Start it restores saved credentials
 * from PlayerPrefs and counts as logged in only when the token, screen name and secret are
 * non-empty. When logged in, PostScores tweets directly. Otherwise it stores the score, turns on
 * the PIN form and asks for a request token; that token's callback opens the authorization page.
 * Entering the PIN trades it for an access token, which is saved and then used to post any waiting
 * score. The tweet result is passed to GameController.PostToTwitterSuccess.
 */
using UnityEngine;

public class TwitterPinGetter : MonoBehaviour 
{
	public GameController game;
	
	static string CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	static string CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
	
	static string TW_USER_ID = "OSTwUserID";
	static string TW_USER_SCREEN_NAME = "OSTwUserScreenName";
	static string TW_USER_TOKEN = "OSTwUserToken";
	static string TW_USER_TOKEN_SECRET = "OSTwUserTokenSecret";
	
	Twitter.RequestTokenResponse m_RequestTokenResponse;
	Twitter.AccessTokenResponse m_AccessTokenResponse;
	
	bool isLoggedIn;
	/// <summary>
	/// The score waiting for login; only values above zero are posted after an access token
	/// arrives.
	/// </summary>
	int pendingScores;
	
	/// <summary>
	/// Set by PostScores; OnGUI draws the PIN field and button while it is true, and nothing in
	/// this class clears it.
	/// </summary>
	public bool needPinGui;
	
	void Start()
	{
		LoadTwitterUserInfo();
	}
	
    /// <summary>
    /// These are fractions of screen size; on a 1080x1920 screen the input field sits at x 108, y
    /// 710.4, is 648 wide and 96 high, and the button starts at x 777.6 and is 194.4 wide.
    /// </summary>
    private float PIN_INPUT_X = 0.1f;
    private float PIN_INPUT_Y = 0.37f;
    private float PIN_INPUT_WIDTH  = 0.6f;
    private float PIN_INPUT_HEIGHT = 0.05f;

    private float PIN_ENTER_X = 0.72f;
    private float PIN_ENTER_Y = 0.37f;
    private float PIN_ENTER_WIDTH  = 0.18f;
    private float PIN_ENTER_HEIGHT = 0.05f;
    
	/// <summary>
	/// Whatever text the field holds when the button is pressed is sent as the PIN.
	/// </summary>
	string m_PIN = "Please enter your PIN here.";
	
	void OnGUI() 
	{
		if (needPinGui)
		{
			Rect rc;
			
			rc = new Rect();
			rc.x = Screen.width * PIN_INPUT_X;
            rc.y = Screen.height * PIN_INPUT_Y;
            rc.width =  Screen.width * PIN_INPUT_WIDTH;
            rc.height =  Screen.height * PIN_INPUT_HEIGHT;
			
			// These sizes are set on the shared GUI.skin, so any other OnGUI drawing that uses
			// this skin is affected too.
			GUI.skin.textField.fontSize = 30;
			GUI.skin.button.fontSize = 30;
			
			m_PIN = GUI.TextField(rc, m_PIN);
			rc.x = Screen.width * PIN_ENTER_X;
			rc.y = Screen.height * PIN_ENTER_Y;
			rc.width = Screen.width * PIN_ENTER_WIDTH;
			rc.height = Screen.height * PIN_ENTER_HEIGHT;
			if (GUI.Button(rc, "Enter PIN"))
			{
				RequestToken();
			}
		}
	}
	
	public void PostScores(int scores)
	{
		if (!isLoggedIn)
		{
			pendingScores = scores;
			needPinGui = true;
			Login();
		} 
		else 
		{
			// The pending score is cleared before posting, so a later access-token callback cannot
			// post it again.
			pendingScores = 0;
			PostTweet("I just got " + scores + " points! Can you beat my score?\n#Orbitum #Android #Ralnolor\nhttp://get-orbitum.example/android");
		}
	}
	
	public bool IsLoggedIn()
	{
		return isLoggedIn;
	}
	
	
	public void PostTweet(string message)
	{
		StartCoroutine(Twitter.API.PostTweet(message, CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, new Twitter.PostTweetCallback(this.OnPostTweet)));
	}
	
	public void RequestToken()
	{
		// The PIN can only be checked against a request token that has arrived.
		if (m_RequestTokenResponse == null)
		{
			return;
		}
		StartCoroutine(Twitter.API.GetAccessToken(
            CONSUMER_KEY,
            CONSUMER_SECRET,
            m_RequestTokenResponse.Token,
            m_PIN,
            new Twitter.AccessTokenCallback(this.OnAccessTokenCallback)));
	}
	
	public void Login()
	{
		StartCoroutine(Twitter.API.GetRequestToken(
            CONSUMER_KEY,
            CONSUMER_SECRET,
            new Twitter.RequestTokenCallback(this.OnRequestTokenCallback)));
	}

	
	void LoadTwitterUserInfo()
	{
		// A fresh response object is created even when nothing is stored; PlayerPrefs.GetString
		// returns an empty string for missing keys, which fails the checks below.
		m_AccessTokenResponse = new Twitter.AccessTokenResponse();
		
		m_AccessTokenResponse.UserId = PlayerPrefs.GetString(TW_USER_ID);
		m_AccessTokenResponse.ScreenName = PlayerPrefs.GetString(TW_USER_SCREEN_NAME);
		m_AccessTokenResponse.Token = PlayerPrefs.GetString(TW_USER_TOKEN);
		m_AccessTokenResponse.TokenSecret = PlayerPrefs.GetString(TW_USER_TOKEN_SECRET);
		
		if (!string.IsNullOrEmpty(m_AccessTokenResponse.Token) &&
			!string.IsNullOrEmpty(m_AccessTokenResponse.ScreenName) &&
     		!string.IsNullOrEmpty(m_AccessTokenResponse.Token) && 
			!string.IsNullOrEmpty(m_AccessTokenResponse.TokenSecret))
		{

			string s = "LoadTwitterUserInfo - succeeded";
	        s += "\n    UserId : " + m_AccessTokenResponse.UserId;
	        s += "\n    ScreenName : " + m_AccessTokenResponse.ScreenName;
	        Debug.Log(s);
			isLoggedIn = true;
		}
		
		       
	}

    private void OnRequestTokenCallback(bool success, Twitter.RequestTokenResponse response)
    {
        if (success)
        {
            Debug.Log("OnRequestTokenCallback - succeeded");
			// The stored response gives RequestToken the token it pairs with the PIN; until it
			// arrives, the Enter PIN button does nothing.
			m_RequestTokenResponse = response;
			Twitter.API.OpenAuthorizationPage(response.Token);
		}
		else
		{
			// Nothing retries after a failure; the PIN form stays visible.
			Debug.Log("OnRequestTokenCallback - failed.");
		}
	}

    private void OnAccessTokenCallback(bool success, Twitter.AccessTokenResponse response)
    {
        if (success)
		{
	        string s = "OnAccessTokenCallback - succeeded";
	        s += "\n    UserId : " + response.UserId;
	        s += "\n    ScreenName : " + response.ScreenName;
	        Debug.Log(s);
			
			m_AccessTokenResponse = response;
			
			// Saving these lets LoadTwitterUserInfo restore the login on the next Start.
			PlayerPrefs.SetString(TW_USER_ID, response.UserId);
			PlayerPrefs.SetString(TW_USER_SCREEN_NAME, response.ScreenName);
			PlayerPrefs.SetString(TW_USER_TOKEN, response.Token);
			PlayerPrefs.SetString(TW_USER_TOKEN_SECRET, response.TokenSecret);
			PlayerPrefs.Save();
			
			isLoggedIn = true;
			
			// The game leaves the PIN form first, since that stops this object's coroutines; then,
			// with isLoggedIn already true, PostScores takes the tweet branch.
			if (pendingScores > 0)
			{
				game.HandleAndroidBackButtonByState();
				PostScores(pendingScores);
			}
    	}
		else
		{
			// The user stays logged out and the score stays pending, so another PIN can be entered
			// against the same request token.
			Debug.Log("OnAccessTokenCallback - failed.");
		}
    }
	
    private void OnPostTweet(bool success)
    {
       Debug.Log("OnPostTweet - " + (success ? "succedded." : "failed."));
	   // The success flag goes to the game, whatever the outcome.
	   game.PostToTwitterSuccess(success);
    }
		
}
