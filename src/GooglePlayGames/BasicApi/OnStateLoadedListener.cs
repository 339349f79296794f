using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Listener for loading of state and resolving conflicts when loading.
	/// </summary>
	public interface OnStateLoadedListener {
        /// <summary>
        /// Called when the load operation has finished. There is no guarantee as to which
        /// thread will call this method.
        /// </summary>
        /// <param name="success"><c>true</c> if the load succeeded.</param>
        /// <param name="slot">Slot used to load the snapshot.</param>
        /// <param name="data">The state data bytes.</param>
        void OnStateLoaded(bool success, int slot, byte[] data);

        /// <summary>
        /// Conflict resolution for when game state is out of date.
        /// </summary>
        /// <param name="slot">Slot used to load the snapshot</param>
        /// <param name="localData">Local state data, as currently saved on the device.</param>
        /// <param name="serverData">Server data, as currently saved on the server.</param>
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        /// <summary>
        /// Called when the local data has been persisted to the server. There is no guarantee as
        /// to what thread will call this method.
        /// </summary>
        /// <param name="success"><c>True</c> if the write succeeded.</param>
        void OnStateSaved(bool success, int slot);
    }
}
