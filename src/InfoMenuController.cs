/*
 * Drives an info screen: on start it takes over every touch button's delegate and appends the app
 * version to a label, then turns button releases and Escape into returning to the previous menu or
 * opening a web page.
 */
using UnityEngine;

public class InfoMenuController : MonoBehaviour, TouchButtonDelegate {

	public GUIText appVersionText;
	public GUITexture fbButton;
	public GUITexture closeButton;
	
	public GameController rootController;

	// Use this for initialization
	void Start() {
		TouchButtonHandler[] touchHandlers = GameObject.FindObjectsOfType<TouchButtonHandler>();
		foreach (TouchButtonHandler touchHandler in touchHandlers) {
			touchHandler.buttonDelegate = this;
		}
		appVersionText.text += AppInfoBridge.AppVersionString();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape reuses the close-button path.
			TouchButtonReleased("Close Button");
		}
	}

	#region TouchButtonDelegate implementation

	public void TouchButtonPressed(string name) {
	}

	public void TouchButtonReleased(string name) {
		// Names not matched here do nothing.
		if (name == "Close Button") {
			rootController.RestorePrevMenu();
		}
		else if (name == "FB Button") {
			Application.OpenURL("https://facebook.com/examplestudio");
		}
		else if (name == "URL") {
			Application.OpenURL("http://studio.example");
		}
	}

	#endregion
}
