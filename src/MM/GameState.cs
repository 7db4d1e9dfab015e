namespace MM.GameState
{
	public static class GameStateManager
	{
		/// <summary>
		/// Players in the game, set when players join or leave.
		/// </summary>
		public static int iTotalPlayerCount { get; set; } = 1;

		public static bool bInTutorial { get; private set; }

		public static void SetInTutorial(bool _bInTutorial) => bInTutorial = _bInTutorial;
	}
}

namespace MM.World.Story
{
	/// <summary>
	/// Story states in story order; One is the story's end.
	/// </summary>
	public enum StoryState
	{
		NewGame,
		FinishedFirstDungeonPlayingAsLili,
		FinishedSecondDungeonsPlayingAsLili,
		FinishedThirdDungeonsPlayingAsLili,
		One
	}

	public class StoryStateData
	{
		public StoryState eStoryState;
	}

	public static class StoryStateHandler
	{
		/// <summary>
		/// The story state the player is at.
		/// </summary>
		public static StoryStateData ActiveStoryState { get; } = new();
	}
}
