// Small working replacement for the studio's utility library LB_Utility, which is not here: singletons,
// ordered initialisation, scriptable-object variables, the typed event manager and an inspector attribute,
// each with only the members the dungeon scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LB_Utility.Singletons
{
	/// <summary>
	/// Instance is the live component of type T: set on Awake, cleared when it is destroyed.
	/// </summary>
	public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
	{
		public static T Instance { get; private set; }

		protected virtual void Awake() => Instance = (T)this;

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}
	}
}

namespace LB_Utility.Unity
{
	public interface IOrderedInitializable
	{
		void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback);
		void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback);
	}

	/// <summary>
	/// Wakes its initializables one after another, each when the previous one has called back, then starts
	/// them the same way.
	/// </summary>
	public class OrderedInitializer : MonoBehaviour
	{
		public delegate void InitializationCallback();

		[SerializeField] private List<MonoBehaviour> m_liInitializables = new();

		private void Awake() => Initialize(0, false);

		private void Initialize(int _iIndex, bool _bStart)
		{
			if (_iIndex >= m_liInitializables.Count)
			{
				if (!_bStart)
				{
					Initialize(0, true);
				}
				return;
			}

			IOrderedInitializable initializable = (IOrderedInitializable)m_liInitializables[_iIndex];
			InitializationCallback next = () => Initialize(_iIndex + 1, _bStart);
			if (_bStart)
			{
				initializable.OrderedStart(next);
			}
			else
			{
				initializable.OrderedAwake(next);
			}
		}
	}
}

namespace LB_Utility.Unity.ScriptableObjectVariables
{
	public class BoolVariable_SO : ScriptableObject
	{
		public bool RuntimeValue { get; set; }
	}
}

namespace LB_Utility.Unity.EventManager
{
	public abstract class GameEvent { }

	/// <summary>
	/// Hands each raised event to the listeners of its type.
	/// </summary>
	public class UnityEventManager<TEvent> : MonoBehaviour where TEvent : GameEvent
	{
		private readonly Dictionary<Type, Delegate> m_dictListeners = new();

		public static UnityEventManager<TEvent> Instance { get; private set; }

		private void Awake() => Instance = this;

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void AddListener<T>(Action<T> _listener) where T : TEvent
		{
			m_dictListeners.TryGetValue(typeof(T), out Delegate listeners);
			m_dictListeners[typeof(T)] = Delegate.Combine(listeners, _listener);
		}

		public void RemoveListener<T>(Action<T> _listener) where T : TEvent
		{
			if (m_dictListeners.TryGetValue(typeof(T), out Delegate listeners))
			{
				m_dictListeners[typeof(T)] = Delegate.Remove(listeners, _listener);
			}
		}

		public void Raise<T>(T _event) where T : TEvent
		{
			if (m_dictListeners.TryGetValue(typeof(T), out Delegate listeners))
			{
				(listeners as Action<T>)?.Invoke(_event);
			}
		}
	}
}

namespace LB_Utility.Unity.OdinInspector
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DebugWatchAttribute : Attribute { }
}
