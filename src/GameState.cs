/*
 * Lists the states the game moves between, from play to menus.
 */
using System.Security.Cryptography;
using Twitter;
using GooglePlayGames.BasicApi;
using UnityEngine;

public enum GameState {
	Game,
	Over,
	Menu,
	Pause,
	Credits,
	Settings,
	HowToPlay,
	TwitterAuth,
}
