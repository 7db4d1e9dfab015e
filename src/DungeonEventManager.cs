using UnityEngine;

using LB_Utility.Unity.EventManager;

namespace ELLEDEX.DungeonSystem
{
	/// <summary>
	/// Manager that handles events for Dungeon
	/// </summary>
	public class DungeonEventManager : UnityEventManager<DungeonEvent>
	{
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Clears the difficulty handler's static event along with this manager, so subscribers
			// from an unloaded dungeon are not kept alive or called later.
			DungeonDifficultyHandler.ClearStatics();
		}
	}
}
