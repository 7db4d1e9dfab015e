using System;
using LB_Utility.Unity.EventManager;
using MM.DataConditions;
using MM.DataConditions.GenericDataConditionComparers;
using UnityEngine;

namespace MM.TaskSystem
{
	/// <summary>
	/// A task counts towards its target amount once the task system has started it.
	/// </summary>
	public abstract class TaskBase_SO : ScriptableObject, IDisposable
	{
		[SerializeField] private int m_iTargetAmount = 1;

		protected int m_iCurrentAmount;

		public Action<TaskBase_SO> OnTaskUpdated;
		public Action<TaskBase_SO> OnTaskCompleted;
		public Action<TaskBase_SO> OnTaskFailed;

		public int iCurrentAmount => m_iCurrentAmount;

		public bool bIsCompleted() => m_iCurrentAmount >= m_iTargetAmount;

		public void StartTask()
		{
			m_iCurrentAmount = 0;
			StartInternal();
		}

		protected abstract void StartInternal();

		public virtual void Dispose() { }
	}
}

namespace MM.Encounter
{
	public class Encounter : MonoBehaviour
	{
		[SerializeField] private string m_strEncounterName;

		public string strEncounterName => m_strEncounterName;
	}

	public abstract class EncounterEvent : GameEvent { }

	public class EncounterCompletedEvent : EncounterEvent
	{
		public Encounter m_encounter;

		public EncounterCompletedEvent(Encounter _encounter)
		{
			m_encounter = _encounter;
		}
	}
}

namespace MM.Encounter.DataConditions
{
	public interface IEncounterDataCondition : IGenericDataCondition<Encounter> { }

	[Serializable]
	public class EncounterDataConditionList : GenericDataConditionList<IEncounterDataCondition, Encounter>
	{
		public EncounterDataConditionList()
			: base(true) { }
	}

	/// <summary>
	/// Met when the encounter's name is (or, with _IsNot, is not) the compare value.
	/// </summary>
	[Serializable]
	public class EncounterNameCondition : GenericDataConditionBase<Encounter, IsComparer, string>, IEncounterDataCondition
	{
		protected override bool bGetConditionMetStateInternal(Encounter _checkTarget, Encounter _checkSource = null) =>
			(_checkTarget.strEncounterName == m_eTCompareValue) == (m_eTComparer == IsComparer._Is);

		// The name of an encounter does not change, so there is nothing to listen to.
		protected override void StartEventListener() { }
		protected override void StopEventListener() { }
	}
}
