/*
 * Drives the title menu. Enabling it schedules the logo sound 0.3 s later unless sound is muted,
 * and points the three share buttons' buttonDelegate at the game controller; disabling clears
 * those delegates so presses no longer reach the game. ShowHowToPlay switches between the tips and
 * the normal menu items, and UpdateSocialSharingWithEveryplay sets which share buttons show and
 * where the two side buttons sit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogoController : MonoBehaviour {
    public AudioClip logoSound;

    public GameController game;

    public GameObject twButton;
    public GameObject fbButton;
    public GameObject epButton;
    public GameObject scoreShareResultText;
    public GameObject tapToPlay;
    public GameObject tip1;
    public GameObject tip2;
    public GameObject settingsButton;
    public GameObject logo;
    public GameObject leadersButton;
    public GameObject epNetworkButton;

    void Awake() {
        transform.localScale = new Vector3(1.5f, 1.5f, 1);
    }

	void OnEnable () {
        // The delay lets the sound start a moment after the menu appears; the mute check runs when
        // the delay ends, not when the menu is enabled.
        StartCoroutine(PlayLogoSound());

        epButton.GetComponent<TouchButtonHandler>().buttonDelegate = game;
        twButton.GetComponent<TouchButtonHandler>().buttonDelegate = game;
        fbButton.GetComponent<TouchButtonHandler>().buttonDelegate = game;
	}

    void OnDisable() {
        StopCoroutine("PlayLogoSound");

        // Clearing the delegates while the menu is hidden stops the share buttons from forwarding
        // presses to the game controller.
        epButton.GetComponent<TouchButtonHandler>().buttonDelegate = null;
        twButton.GetComponent<TouchButtonHandler>().buttonDelegate = null;
        fbButton.GetComponent<TouchButtonHandler>().buttonDelegate = null;
    }

    IEnumerator PlayLogoSound() {
        yield return new WaitForSeconds(0.3f);
        if (!DataManager.SharedDataManager().SoundMute()) {
            AudioSource.PlayClipAtPoint(logoSound, transform.position);
        }
    }

    void AnimationComplete() {
        // Re-enables game input once the logo animation ends.
        game.enableInput = true;
    }

    public void ShowScoresShareResult(string message, bool show=true) {
        // The label text is only replaced when showing; hiding leaves the old message in place for
        // the next time it appears.
        if (show) {
            GUIText goGuiText = scoreShareResultText.GetComponent<GUIText>();
            goGuiText.text = message;
        }

        scoreShareResultText.SetActive(show);
    }

    /// <summary>
    /// Showing the tips hides every other menu item; the other branch hides the tips and the share
    /// result label and turns the menu items back on, tap to play among them.
    /// </summary>
    public void ShowHowToPlay(bool show) {
        if (show) {
            tapToPlay.SetActive(show);
            tip1.SetActive(show);
            tip2.SetActive(show);
            logo.SetActive(false); twButton.SetActive(false); fbButton.SetActive(false); epButton.SetActive(false);
            settingsButton.SetActive(false);
            leadersButton.SetActive(false);
            epNetworkButton.SetActive(false); scoreShareResultText.SetActive(false);
        } else {
                tapToPlay.SetActive(true);
            tip1.SetActive(show);
            tip2.SetActive(show);
            logo.SetActive(true); twButton.SetActive(true); fbButton.SetActive(true); epButton.SetActive(true);
            settingsButton.SetActive(true);
            leadersButton.SetActive(true);
            epNetworkButton.SetActive(true); scoreShareResultText.SetActive(show);
        }
    }

    public void UpdateSocialSharingWithEveryplay (bool show, bool showEveryplay) {
        fbButton.SetActive(show);
        twButton.SetActive(show);

        // The ep button's visibility follows showEveryplay alone, whatever show is. With it
        // visible, the other two buttons move out to x 0.175 and 0.826 to leave the middle free;
        // without it they close in to 0.4 and 0.6.
        if (showEveryplay) {
            epButton.SetActive(true);

            fbButton.transform.position = new Vector3(0.175f, 0.727f, 0);
            twButton.transform.position = new Vector3(0.826f, 0.727f, 0);
        } else {
            epButton.SetActive(false);

            fbButton.transform.position = new Vector3(0.4f, 0.727f, 0);
            twButton.transform.position = new Vector3(0.6f, 0.727f, 0);
        }
    }
}
