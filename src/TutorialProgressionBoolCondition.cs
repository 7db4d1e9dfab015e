/*
 * A progression condition that is met when the boolean stored under the key equals the compare
 * value, and is never met while the tutorial store is absent. It re-evaluates on each change of
 * that key. The listener attaches only if the store already exists when StartEventListener runs.
 */
using MM.DataConditions.GenericDataConditionComparers;
using MM.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
	public class TutorialProgressionBoolCondition : ProgressionMilestoneDataConditionBase<VoidComparer, bool>
	{
		[SerializeField] private string m_strKey;
		protected override bool bGetConditionMetStateInternal(PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null)
		{
			if(TutorialHandler.ProgressionVariables == null)
			{
				return false;
			}

			return TutorialHandler.ProgressionVariables.bGetValue(m_strKey) == m_eTCompareValue;
		}

		protected override void StartEventListener()
		{
			TutorialHandler.ProgressionVariables?.AddValueChangedListener(m_strKey, OnVariableValueChanged);
		}

		private void OnVariableValueChanged(bool _bValue)
		{
			UpdateEventBasedConditionMetState();
		}

		protected override void StopEventListener()
		{
			TutorialHandler.ProgressionVariables?.RemoveValueChangedListener(m_strKey, OnVariableValueChanged);
		}
	}
}
