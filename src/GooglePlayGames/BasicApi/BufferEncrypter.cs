using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using System.Security.Cryptography;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Delegate for encrypting/decrypting bytes based on where the bytes are throughout the game,
	/// whether they are being pushed to the server or pulled from the server.
	/// </summary>
	public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
