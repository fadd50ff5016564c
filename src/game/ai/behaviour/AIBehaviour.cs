namespace game.ai.behaviour
{
	/// <summary>
	/// One step of the skipper's logic, updated every frame.
	/// </summary>
	public interface AIBehaviour
	{
		/// <summary>
		/// Acts for this frame; returns true once the behaviour is done.
		/// </summary>
		bool Update();

		void DrawDebug();
	}
}
