/*
 * Runs the tutorial session. Awake creates the shared TutorialProgressionVariables store if it is
 * missing and forces the wand to be drawn. Tutorial progress lives in a state struct that is sent
 * to listeners through static events. SetInTutorial sets the game-wide tutorial flag and toggles
 * god mode for player indices 0 and 1. Entering the exit room turns god mode off, restores both
 * players and plays a sound. OnDestroy disposes the store, resets the wand and tutorial flags, and
 * clears every static event subscriber, so a later handler starts fresh.
 */
using System;
using LB_Utility.Singletons;
using MM.Audio;
using MM.Entities.PossessionSystem;
using MM.GameState;
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
	public class TutorialHandler : MonoBehaviour
	{
		/// <summary>
		/// The exit room is only reached through OnTutorialExitRoomEntered.
		/// </summary>
		public struct TutorialStateData
		{
			public bool m_bInTutorial;
			public bool m_bReachedExitRoom;

			public TutorialStateData(bool _bInTutorial)
			{
				m_bInTutorial     = _bInTutorial;
				m_bReachedExitRoom = false;
			}
		}

		public static TutorialProgressionVariables ProgressionVariables { get; private set; }

		public static event Action<TutorialStateData> OnTutorialStateChangedEvent = null;
		public static event Action OnFirstSpellAcquiredEvent = null;

		public static event Action<TutorialStateData> OnEnteredTutorialExitRoomEvent = null;

		/// <summary>
		/// Because this is a struct, each event receives a copy, and listeners cannot change the
		/// handler's state through it.
		/// </summary>
		private TutorialStateData m_tutorialState;

		[SerializeField] private bool m_bSetInTutorialOnAwake;

		[SerializeField] private AudioClipData m_showHealthSfx = null;

		private void OnDestroy()
		{
			if(ProgressionVariables != null)
			{
				ProgressionVariables.Dispose();
				ProgressionVariables = null;
			}

			PlayerSpellHandler.s_bForceDrawWand = false;
			GameStateManager.SetInTutorial(false);

			OnTutorialStateChangedEvent = null;
			OnFirstSpellAcquiredEvent   = null;
			OnEnteredTutorialExitRoomEvent = null;
		}

		private void Awake()
		{
			if(ProgressionVariables == null)
			{
				ProgressionVariables = new TutorialProgressionVariables();
			}

			PlayerSpellHandler.s_bForceDrawWand = true;
			// The initial in-tutorial value comes from the game state, not from the inspector
			// flag.
			m_tutorialState = new TutorialStateData(GameStateManager.bInTutorial);

			if(m_bSetInTutorialOnAwake)
			{
				SetInTutorial(true);
			}
		}

		public void SetInTutorial(bool _bInTutorial)
		{
			m_tutorialState.m_bInTutorial = _bInTutorial;
			GameStateManager.SetInTutorial(_bInTutorial);
			EnableGodMode(0, _bInTutorial);
			EnableGodMode(1, _bInTutorial);

			OnTutorialStateChangedEvent?.Invoke(m_tutorialState);
		}

		public void OnFirstSpellAcquired()
		{
			OnFirstSpellAcquiredEvent?.Invoke();
		}

		public void OnTutorialExitRoomEntered()
		{
			m_tutorialState.m_bReachedExitRoom = true;
			EnableGodMode(0, false);
			EnableGodMode(1, false);
			RestorePlayer(0);
			RestorePlayer(1);

			MonoBehaviourSingleton<GameplaySFXHelper>.Instance.PlayOneShot(m_showHealthSfx);
			OnEnteredTutorialExitRoomEvent?.Invoke(m_tutorialState);
		}

		private void RestorePlayer(int _iPlayerIndex)
		{
			PlayerEntityController controller = MonoBehaviourSingleton<EntityPossessionManager>.Instance.GetPlayerController(_iPlayerIndex);

			// A missing controller, such as when no second player is present, is skipped instead
			// of failing.
			if(controller == null)
			{
				return;
			}
			
			controller.CurrentControlledEntity.RestoreEntity(100, true);
		}

		private void EnableGodMode(int _iPlayerIndex, bool _bEnable)
		{
			PlayerEntityController controller = MonoBehaviourSingleton<EntityPossessionManager>.Instance.GetPlayerController(_iPlayerIndex);

			if(controller == null)
			{
				return;
			}

			controller.CurrentControlledEntity.EnableGodMode(_bEnable);
		}
	}
}
