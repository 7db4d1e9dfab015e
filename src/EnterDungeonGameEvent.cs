/*
 * Enters the dungeon from a generic game event. It first copies the inspector flags for the
 * rune-tray seed and modifiers into static fields, then plays a sound and raises the static enter
 * event. When the warning is enabled, the story state is below One, and not all unlocked modifiers
 * are active, entry is deferred: warning listeners receive a callback, and the dungeon is entered
 * only if one of them calls it.
 */
namespace ELLEDEX.DungeonSystem
{
	using System;
	using LB_Utility.Singletons;
	using MM.Audio;
	using MM.GenericGameEvents;
	using UnityEngine;

	public class EnterDungeonGameEvent : GenericGameEventBase
	{
		public delegate void DungeonModifierWarningEvent(Action _enterDungeonCallback);

		[Tooltip("If true, the seed set in the rune tray will be used for the dungeon generation, if there is one.")]
		[SerializeField] private bool m_bUseRuneTraySeed;

		[Tooltip("If true, enabled Dungeon Modifiers will be applied to the dungeon generation.")]
		[SerializeField] private bool m_bUseDungeonModifier;

		[Tooltip("If true, a special Popup will be shown if the Player has not enabled all of their available Modifiers and they haven't completed the Story yet.")]
		[SerializeField] private bool m_bShowModifierWarning;

		[SerializeField] private AudioClipData m_enterDungeonSfx = null;

		public static Action<GameObject, GameObject> s_enterDungeonEvent;
		public static bool s_bUseRuneTraySeed;
		public static bool s_bDungeonModifierActive;

		public static event DungeonModifierWarningEvent OnShowDungeonModifierWarning = null;

		public override void OnActivation(GameObject _goInteractor, GameObject _goEventOwner = null)
		{
			// The statics are written before any warning, so a deferred entry still sees this
			// event's settings.
			s_bUseRuneTraySeed = m_bUseRuneTraySeed;
			s_bDungeonModifierActive = m_bUseDungeonModifier;
			
			if (m_bShowModifierWarning && 
				(MM.World.Story.StoryStateHandler.ActiveStoryState.eStoryState <
				 MM.World.Story.StoryState.One) && 
				!DungeonDifficultyHandler.Instance.bAllUnlockedModifiersActive())
			{
				// The lambda keeps the interactor and owner, so entering later uses the same
				// objects as this activation.
				OnShowDungeonModifierWarning?.Invoke(() =>
				{
					DoInvokeDungeonEnterEvent(_goInteractor, _goEventOwner);
				});
			}
			else
			{
				DoInvokeDungeonEnterEvent(_goInteractor, _goEventOwner);
			}
		}

		private void DoInvokeDungeonEnterEvent(GameObject _goInteractor, GameObject _goEventOwner)
		{
			MonoBehaviourSingleton<GameplaySFXHelper>.Instance.PlayOneShot(m_enterDungeonSfx);
			s_enterDungeonEvent?.Invoke(_goInteractor, _goEventOwner);
		}
	}
}
