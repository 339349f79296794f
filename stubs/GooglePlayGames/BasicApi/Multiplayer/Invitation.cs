// Stand-in for the Google Play Games plugin's multiplayer invitation: only the type that
// InvitationReceivedDelegate names; the game receives no invitations.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
