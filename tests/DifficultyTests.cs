using System;
using System.IO;
using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using MM.DataConditions.GenericDataConditionComparers;
using MM.PlayerProgression;
using MM.World.Story;
using UnityEngine;
using Xunit;

// The dungeon scripts share static state, as in the game: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DifficultyTests
{
	/// <summary>
	/// What the action wrote to the console, where the audio stand-in says what it plays.
	/// </summary>
	public static string Log(Action _action)
	{
		TextWriter previousOut = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			_action();
		}
		finally
		{
			Console.SetOut(previousOut);
		}
		return writer.ToString();
	}

	[Fact]
	public void ModifiersStartFromSaveDataAndToggle()
	{
		DungeonScene scene = new DungeonScene();
		ProgressionSaveData.bUnlockProgressionMilestone(scene.m_arModifierMilestones[1]);
		int iReportedCount = -1;
		DungeonDifficultyHandler.OnActiveDungeonModifiersChanged += _iActive => iReportedCount = _iActive;

		DungeonDifficultyHandler handler = scene.StartDifficultyHandler();

		Assert.Same(handler, DungeonDifficultyHandler.Instance);
		Assert.True(handler.bVolumeModifierActive);
		Assert.Equal(1, iReportedCount);
		Assert.Contains("ModifierEnabled", Log(() => Assert.True(handler.bToggleModifier(DungeonModifier.Variety))));
		Assert.Equal(2, DungeonDifficultyHandler.iModifiersActive);
		Assert.True(scene.m_arModifierVariables[0].RuntimeValue);
		Assert.Contains("ModifierDisabled", Log(() => Assert.False(handler.bToggleModifier(DungeonModifier.Volume))));
		Assert.False(ProgressionSaveData.bIsProgressionMilestoneUnlocked(scene.m_arModifierMilestones[1]));
		Assert.Equal(1, iReportedCount);
	}

	[Fact]
	public void ToggleWithoutMilestoneChangesNothing()
	{
		DungeonScene scene = new DungeonScene();
		scene.DifficultyHandler.Set("m_bossModifierMilestone", null);

		Assert.Empty(Log(() => Assert.False(scene.DifficultyHandler.bToggleModifier(DungeonModifier.Boss))));
		Assert.Equal(0, DungeonDifficultyHandler.iModifiersActive);
	}

	[Fact]
	public void UnlockedModifiersFollowTheStoryAndAreEnabledTogether()
	{
		DungeonDifficultyHandler handler = new DungeonScene().DifficultyHandler;
		StoryStateHandler.ActiveStoryState.eStoryState = StoryState.NewGame;
		Assert.False(handler.bIsModifierUnlocked(DungeonModifier.Variety));
		Assert.True(handler.bAllUnlockedModifiersActive());

		StoryStateHandler.ActiveStoryState.eStoryState = StoryState.FinishedSecondDungeonsPlayingAsLili;
		Assert.True(handler.bIsModifierUnlocked(DungeonModifier.Volume));
		Assert.False(handler.bIsModifierUnlocked(DungeonModifier.Boss));
		Assert.False(handler.bAllUnlockedModifiersActive());

		handler.EnableAllUnlockedModifiers();
		Assert.True(handler.bAllUnlockedModifiersActive());
		Assert.False(handler.bChampionModifierActive);
		Assert.Equal(2, DungeonDifficultyHandler.iModifiersActive);
	}

	[Fact]
	public void AllModifiersVariableFollowsEveryChange()
	{
		DungeonScene scene = new DungeonScene();
		StoryStateHandler.ActiveStoryState.eStoryState = StoryState.One;

		scene.DifficultyHandler.EnableAllUnlockedModifiers();
		Assert.True(scene.m_arModifierVariables[3].RuntimeValue);

		scene.DifficultyHandler.SetModifierEnabled(DungeonModifier.Boss, false);
		Assert.False(scene.m_arModifierVariables[3].RuntimeValue);
	}

	[Fact]
	public void ModifierAmountConditionHearsTheCount()
	{
		DungeonScene scene = new DungeonScene();
		DungeonModifierAmountCondition condition = new DungeonModifierAmountCondition().Set("m_eTCompareValue", 1);
		List<bool> liReports = new List<bool>();
		Assert.False(condition.bGetConditionMetState(null));

		condition.StartEventBasedListening(null, (_target, _bMet) => liReports.Add(_bMet));
		scene.DifficultyHandler.bToggleModifier(DungeonModifier.Variety);
		Assert.Equal(new[] { true }, liReports);
		condition.Set("m_eTComparer", IsComparer._IsNot);
		Assert.False(condition.bGetConditionMetState(null));

		condition.StopEventBasedListening();
		scene.DifficultyHandler.bToggleModifier(DungeonModifier.Volume);
		Assert.Single(liReports);
	}

	[Fact]
	public void EnteringTheDungeonCopiesSettingsPlaysAndRaises()
	{
		DungeonScene scene = new DungeonScene();
		GameObject goInteractor = new GameObject("Interactor");
		(GameObject, GameObject) entered = default;
		EnterDungeonGameEvent.s_enterDungeonEvent = (_goInteractor, _goOwner) => entered = (_goInteractor, _goOwner);
		scene.m_enterDungeon.Set("m_bUseRuneTraySeed", true).Set("m_bShowModifierWarning", false);

		string strLog = Log(() => scene.m_enterDungeon.OnActivation(goInteractor, scene.m_enterDungeon.gameObject));

		Assert.Contains("EnterDungeon", strLog);
		Assert.Equal((goInteractor, scene.m_enterDungeon.gameObject), entered);
		Assert.True(EnterDungeonGameEvent.s_bUseRuneTraySeed);
		Assert.True(EnterDungeonGameEvent.s_bDungeonModifierActive);
	}

	[Fact]
	public void ModifierWarningHoldsEntryUntilThePopupCallsBack()
	{
		DungeonScene scene = new DungeonScene();
		int iEntered = 0;
		Action enterCallback = null;
		EnterDungeonGameEvent.s_enterDungeonEvent = (_goInteractor, _goOwner) => iEntered++;
		EnterDungeonGameEvent.OnShowDungeonModifierWarning += _callback => enterCallback = _callback;
		StoryStateHandler.ActiveStoryState.eStoryState = StoryState.FinishedFirstDungeonPlayingAsLili;

		scene.m_enterDungeon.OnActivation(scene.m_playerOne.gameObject);
		Assert.NotNull(enterCallback);
		Assert.Equal(0, iEntered);
		enterCallback();
		Assert.Equal(1, iEntered);

		enterCallback = null;
		StoryStateHandler.ActiveStoryState.eStoryState = StoryState.One;
		scene.m_enterDungeon.OnActivation(scene.m_playerOne.gameObject);
		Assert.Null(enterCallback);
		Assert.Equal(2, iEntered);
	}
}
