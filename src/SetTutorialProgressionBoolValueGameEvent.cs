/*
 * Writes a configured boolean under a configured key into the tutorial progression store. It does
 * nothing while that store does not exist.
 */
using MM.GenericGameEvents;
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
	public class SetTutorialProgressionBoolValueGameEvent : GenericGameEventBase
	{
		[SerializeField] private string m_strKey;
		[SerializeField] private bool m_bValue;

		public override void OnActivation(GameObject _goInteractor, GameObject _goEventOwner = null)
		{
			TutorialProgressionVariables variables = TutorialHandler.ProgressionVariables;
			if(variables == null)
			{
				return;
			}

			variables.SetValue(m_strKey, m_bValue);
		}
	}
}
