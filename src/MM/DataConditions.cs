using System;
using System.Collections.Generic;
using UnityEngine;

namespace MM.DataConditions.GenericDataConditionComparers
{
	public enum IsComparer
	{
		_Is,
		_IsNot
	}

	/// <summary>
	/// For conditions that compare nothing.
	/// </summary>
	public enum VoidComparer
	{
		_None
	}
}

namespace MM.DataConditions
{
	public interface IGenericDataCondition<TTarget> where TTarget : class
	{
		bool bGetConditionMetState(TTarget _checkTarget, TTarget _checkSource = null);
		void StartEventBasedListening(TTarget _checkTarget, Action<TTarget, bool> _onConditionMetStateUpdated);
		void StopEventBasedListening();
	}

	/// <summary>
	/// A condition on a target. Listening event-based, it re-evaluates each listened target whenever its
	/// event says something changed, and reports the new met state for each.
	/// </summary>
	[Serializable]
	public abstract class GenericDataConditionBase<TTarget, TComparer, TValue> : IGenericDataCondition<TTarget> where TTarget : class
	{
		[SerializeField] protected TComparer m_eTComparer;
		[SerializeField] protected TValue m_eTCompareValue;

		private readonly List<TTarget> m_liListenedTargets = new();
		private Action<TTarget, bool> m_onConditionMetStateUpdated;

		public bool bGetConditionMetState(TTarget _checkTarget, TTarget _checkSource = null) => bGetConditionMetStateInternal(_checkTarget, _checkSource);

		public void StartEventBasedListening(TTarget _checkTarget, Action<TTarget, bool> _onConditionMetStateUpdated)
		{
			if (m_liListenedTargets.Count == 0)
			{
				StartEventListener();
			}

			m_liListenedTargets.Add(_checkTarget);
			m_onConditionMetStateUpdated = _onConditionMetStateUpdated;
		}

		public void StopEventBasedListening()
		{
			if (m_liListenedTargets.Count > 0)
			{
				StopEventListener();
			}

			m_liListenedTargets.Clear();
			m_onConditionMetStateUpdated = null;
		}

		protected void UpdateEventBasedConditionMetState()
		{
			foreach (TTarget target in m_liListenedTargets.ToArray())
			{
				m_onConditionMetStateUpdated?.Invoke(target, bGetConditionMetStateInternal(target));
			}
		}

		protected abstract bool bGetConditionMetStateInternal(TTarget _checkTarget, TTarget _checkSource = null);
		protected abstract void StartEventListener();
		protected abstract void StopEventListener();
	}

	/// <summary>
	/// Met when all of its conditions are met, or with _bAllConditionsRequired off, when any one is.
	/// </summary>
	[Serializable]
	public class GenericDataConditionList<TCondition, TTarget> : IDisposable
		where TCondition : IGenericDataCondition<TTarget> where TTarget : class
	{
		[SerializeField] private List<TCondition> m_liConditions = new();
		[SerializeField] private bool m_bAllConditionsRequired;

		private Action<GenericDataConditionList<TCondition, TTarget>, bool> m_onConditionsChanged;

		public bool bHasConditions => m_liConditions.Count > 0;

		public GenericDataConditionList(bool _bAllConditionsRequired)
		{
			m_bAllConditionsRequired = _bAllConditionsRequired;
		}

		public bool bUpdateConditionStates(TTarget _checkTarget, TTarget _checkSource = null)
		{
			foreach (TCondition condition in m_liConditions)
			{
				bool bConditionMet = condition.bGetConditionMetState(_checkTarget, _checkSource);
				if (bConditionMet != m_bAllConditionsRequired)
				{
					return bConditionMet;
				}
			}

			return m_bAllConditionsRequired;
		}

		/// <summary>
		/// Listens for the target; can be called for several targets, each reporting to the callback.
		/// </summary>
		public bool bInitializeConditionsEventBased(TTarget _checkTarget, Action<GenericDataConditionList<TCondition, TTarget>, bool> _onConditionsChanged)
		{
			m_onConditionsChanged = _onConditionsChanged;
			foreach (TCondition condition in m_liConditions)
			{
				condition.StartEventBasedListening(_checkTarget, OnConditionMetStateUpdated);
			}

			return bUpdateConditionStates(_checkTarget);
		}

		private void OnConditionMetStateUpdated(TTarget _checkTarget, bool _bConditionMet)
		{
			m_onConditionsChanged?.Invoke(this, bUpdateConditionStates(_checkTarget));
		}

		public void Dispose()
		{
			foreach (TCondition condition in m_liConditions)
			{
				condition.StopEventBasedListening();
			}

			m_onConditionsChanged = null;
		}
	}
}
