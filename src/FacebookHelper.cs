/*
 * Wraps the Facebook SDK in a lazily created shared instance whose constructor starts FB.Init,
 * then offers login and a wall post of a score. Posting while logged out stores the score and logs
 * in first, and the login callback then retries the post. The post result goes to the assigned
 * GameController, which must be set before a post completes.
 */
using UnityEngine;
// we must import Facebook namespace when using code of the SDK in our script
using Facebook;

public class FacebookHelper {

    private static FacebookHelper sharedInstance = null;

    /// <summary>
    /// Holds the score across a login started by PublishOnWall so LoginCallBackForPosting can read
    /// it back. It is reset to 0 once a feed post is sent.
    /// </summary>
    protected int pendingScores = 0;
    protected string lastResponse = string.Empty;

    public GameController game;

    protected FacebookHelper() {
        // before calling any method of the Facebook SDK, we must initialize it first
        FB.Init( OnInitComplete, OnHideUnity, null );
    }

    // just a method to make sure FB is intialized before trying to use it ;)
    public static FacebookHelper GetInstance() {
        if( sharedInstance == null ) {
            sharedInstance = new FacebookHelper();
        }
            
        return sharedInstance;
    }

    public static bool IsLoggedIn() {
        return FB.IsLoggedIn;
    }

    // remember the initialization can occur after script execution has began
    void OnInitComplete() {
        Debug.Log( "FB.Init completed: Is user logged in? " + FB.IsLoggedIn );
    }

    void OnHideUnity( bool isGameShown ) {
        Debug.Log( "Is game showing? " + isGameShown );
    }

    // Login to Facebook with required permissions
    public void CallFBLogin() {
        FB.Login( string.Empty, LoginCallback );
    }

    void LoginCallback( FBResult result ) {
        
        // lastResponse records the outcome only for the debug log below.
        if( result.Error != null )
            lastResponse = "Error Response:\n" + result.Error;
        else if( !FB.IsLoggedIn ) {
            lastResponse = "Login cancelled by Player";
        }
        else {
            lastResponse = "Login was successful!";
        }

        Debug.Log( ">>> ORBITUM: FB Login callback -- last responce: " + lastResponse );
    }

    void LoginCallBackForPosting( FBResult result ) {
        
        if( result.Error != null )
            lastResponse = "Error Response:\n" + result.Error;
        else if( !FB.IsLoggedIn ) {
            // On an error or a cancelled login the pending score is kept and no post is attempted.
            lastResponse = "Login cancelled by Player";
        }
        else {
            PublishOnWall( pendingScores );
        }
    }

    public void PublishOnWall( int scores ) {
        
        if( !FB.IsLoggedIn ) {
            pendingScores = scores;
            // Returns at once, and the post continues in LoginCallBackForPosting when the login
            // finishes.
            FB.Login( string.Empty, LoginCallBackForPosting );
            return;
        }

        FB.Feed(
            FB.UserId,
            "http://play.google.com/store/apps/details?id=com.ralnolor.android.orbitumpro",
            "Orbitum",
            "Get Orbitum for Android",
            "I just got " + scores + " points! Can you beat my score?",
            "http://images.example/tmp/fb_images/orb.png",
            null,
            null,
            null,
            null,
            null,
            PublishCallBack 
        );

        pendingScores = 0;
    }

    void PublishCallBack( FBResult result ) {
        
        if( result.Error != null ) {
            lastResponse = "Error Response:\n" + result.Error;
            // A failed post is reported as false, and any result without an error as true.
            game.PostToFacebookSuccess( false );
        }
        else {
            lastResponse = "Post OK";
            game.PostToFacebookSuccess( true );
        }

        Debug.Log( ">>> ORBITUM: FB PublishCallBack -- last responce: " + lastResponse );
    }
}
