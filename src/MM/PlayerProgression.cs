using System.Collections.Generic;
using MM.DataConditions;
using UnityEngine;

namespace MM.PlayerProgression
{
	public class ProgressionMilestoneBase_SO : ScriptableObject { }

	/// <summary>
	/// The save data's set of unlocked milestones; each change returns whether the set changed.
	/// </summary>
	public static class ProgressionSaveData
	{
		private static readonly HashSet<ProgressionMilestoneBase_SO> s_hashUnlockedMilestones = new();

		public static bool bIsProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestone) => s_hashUnlockedMilestones.Contains(_milestone);

		public static bool bUnlockProgressionMilestone(ProgressionMilestoneBase_SO _milestone) => s_hashUnlockedMilestones.Add(_milestone);

		public static bool bRemoveProgressionMilestone(ProgressionMilestoneBase_SO _milestone) => s_hashUnlockedMilestones.Remove(_milestone);
	}
}

namespace MM.PlayerProgression.Conditions
{
	/// <summary>
	/// Progression conditions read global state and need no real target; this stands in for one.
	/// </summary>
	public class PlayerProgressionConditionMockClass { }

	public abstract class ProgressionMilestoneDataConditionBase<TComparer, TValue>
		: GenericDataConditionBase<PlayerProgressionConditionMockClass, TComparer, TValue>
	{ }
}
