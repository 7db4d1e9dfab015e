using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using MM.Entities.PossessionSystem;
using MM.GameState;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TutorialGivesGodModeUntilTheExitRoom()
	{
		DungeonScene scene = new DungeonScene();
		scene.m_playerOne.Set("m_iHealth", 10);
		GameStateManager.SetInTutorial(false);
		TutorialHandler handler = SceneLoad.Spawn<TutorialHandler>("Tutorial", ("m_showHealthSfx", DungeonScene.Sfx("ShowHealth")));
		List<TutorialHandler.TutorialStateData> liStates = new List<TutorialHandler.TutorialStateData>();
		TutorialHandler.OnTutorialStateChangedEvent += liStates.Add;
		TutorialHandler.OnEnteredTutorialExitRoomEvent += liStates.Add;

		handler.SetInTutorial(true);
		Assert.True(GameStateManager.bInTutorial);
		Assert.True(scene.m_playerOne.bIsInGodMode && scene.m_playerTwo.bIsInGodMode);

		Assert.Contains("ShowHealth", DifficultyTests.Log(handler.OnTutorialExitRoomEntered));
		Assert.False(scene.m_playerOne.bIsInGodMode || scene.m_playerTwo.bIsInGodMode);
		Assert.Equal(100, scene.m_playerOne.iHealth);
		Assert.Equal(new[] { false, true }, liStates.ConvertAll(_state => _state.m_bReachedExitRoom));

		Object.Destroy(handler.gameObject);
		Assert.False(GameStateManager.bInTutorial);
		Assert.Null(TutorialHandler.ProgressionVariables);
		Assert.False(PlayerSpellHandler.s_bForceDrawWand);
	}

	[Fact]
	public void TutorialEnteredBeforeItsSceneHasNotReachedTheExitRoom()
	{
		new DungeonScene();
		GameStateManager.SetInTutorial(true);
		TutorialHandler handler = SceneLoad.Spawn<TutorialHandler>("Tutorial");
		TutorialHandler.TutorialStateData state = default;
		TutorialHandler.OnTutorialStateChangedEvent += _state => state = _state;

		handler.SetInTutorial(true);
		Object.Destroy(handler.gameObject);
		Assert.False(state.m_bReachedExitRoom);
	}

	[Fact]
	public void TutorialFlagsAreSetOnlyWhileATutorialRuns()
	{
		new DungeonScene();
		SetTutorialProgressionBoolValueGameEvent setFlag = SceneLoad.Spawn<SetTutorialProgressionBoolValueGameEvent>("Open Door",
			("m_strKey", "DoorOpened"), ("m_bValue", true));
		TutorialProgressionBoolCondition condition = new TutorialProgressionBoolCondition().Set("m_strKey", "DoorOpened").Set("m_eTCompareValue", true);
		List<bool> liReports = new List<bool>();

		setFlag.OnActivation(null);
		TutorialHandler handler = SceneLoad.Spawn<TutorialHandler>("Tutorial");
		Assert.False(condition.bGetConditionMetState(null));

		condition.StartEventBasedListening(null, (_target, _bMet) => liReports.Add(_bMet));
		setFlag.OnActivation(null);
		Object.Destroy(handler.gameObject);
		Assert.Equal(new[] { true }, liReports);
	}
}
