using System;
using System.IO;
using ELLEDEX.DungeonSystem;
using MM.PlayerProgression;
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
}
