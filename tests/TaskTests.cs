using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.Tasks;
using LB_Utility.Unity.EventManager;
using MM.DropFramework;
using MM.Encounter;
using MM.Encounter.DataConditions;
using MM.Entities;
using MM.Entities.DataConditions;
using MM.TaskSystem;
using Xunit;

public class TaskTests
{
	private int m_iCompleted;
	private int m_iFailed;

	private T StartTask<T>(T _task) where T : TaskBase_SO
	{
		_task.OnTaskCompleted += _completedTask => m_iCompleted++;
		_task.OnTaskFailed += _failedTask => m_iFailed++;
		_task.StartTask();
		return _task;
	}

	private static void PickUp(DropBase _drop)
	{
		DropObject dropObject = SceneLoad.Spawn<DropObject>("Drop");
		dropObject.Initialize(_drop);
		dropObject.PickUp();
	}

	[Fact]
	public void DropPickupTaskAddsTheValueOfListedDropsUntilComplete()
	{
		SceneLoad.Spawn<UnityEventManager<DropEvent>>("DropEventManager");
		DropPickupTask_SO task = StartTask(SceneLoad.Asset<DropPickupTask_SO>(("m_iTargetAmount", 8),
			("m_arDropTypeToUpdateTask", new[] { DropEntry.DropType.Currency }), ("m_bDynamicUpdateAmount", true)));
		DropBase coins = SceneLoad.Asset<DropBase>(("m_iResourceValue", 5));

		PickUp(coins);
		PickUp(SceneLoad.Asset<DropBase>(("m_eDropType", DropEntry.DropType.Artifact)));
		Assert.Equal(5, task.iCurrentAmount);
		PickUp(coins);
		PickUp(coins);
		Assert.Equal(10, task.iCurrentAmount);
		Assert.Equal(1, m_iCompleted);
	}

	[Fact]
	public void DropPickupTaskCountsEachArtifactOnceWhenTrackingUnique()
	{
		SceneLoad.Spawn<UnityEventManager<DropEvent>>("DropEventManager");
		DropPickupTask_SO task = StartTask(SceneLoad.Asset<DropPickupTask_SO>(("m_iTargetAmount", 2),
			("m_arDropTypeToUpdateTask", new[] { DropEntry.DropType.Artifact }), ("m_bOnlyTrackUniquePickedUpArtifacts", true)));
		ArtifactData amulet = SceneLoad.Asset<ArtifactData>();

		PickUp(SceneLoad.Asset<ArtifactDrop>(("m_eDropType", DropEntry.DropType.Artifact), ("m_selectedArtifactData", amulet)));
		PickUp(SceneLoad.Asset<ArtifactDrop>(("m_eDropType", DropEntry.DropType.Artifact), ("m_selectedArtifactData", amulet)));
		Assert.Equal(1, task.iCurrentAmount);
		PickUp(SceneLoad.Asset<ArtifactDrop>(("m_eDropType", DropEntry.DropType.Artifact), ("m_selectedArtifactData", SceneLoad.Asset<ArtifactData>())));
		Assert.Equal(1, m_iCompleted);
	}

	[Fact]
	public void EncounterTaskCountsEncountersMeetingItsConditions()
	{
		SceneLoad.Spawn<UnityEventManager<EncounterEvent>>("EncounterEventManager");
		EncounterDataConditionList conditions = new EncounterDataConditionList().Set("m_liConditions",
			new List<IEncounterDataCondition> { new EncounterNameCondition().Set("m_eTCompareValue", "Boss") });
		EncounterCompletedTask_SO task = StartTask(SceneLoad.Asset<EncounterCompletedTask_SO>(("m_completionCondition", conditions)));
		Encounter boss = SceneLoad.Spawn<Encounter>("Boss", ("m_strEncounterName", "Boss"));

		UnityEventManager<EncounterEvent>.Instance.Raise(new EncounterCompletedEvent(SceneLoad.Spawn<Encounter>("Goblins", ("m_strEncounterName", "Goblins"))));
		Assert.Equal(0, task.iCurrentAmount);
		UnityEventManager<EncounterEvent>.Instance.Raise(new EncounterCompletedEvent(boss));
		UnityEventManager<EncounterEvent>.Instance.Raise(new EncounterCompletedEvent(boss));
		Assert.Equal(1, task.iCurrentAmount);
		Assert.Equal(1, m_iCompleted);
	}

	[Fact]
	public void ReachExitTaskCountsMovesIntoExitRooms()
	{
		DungeonScene scene = new DungeonScene();
		ReachExitTask_SO task = StartTask(scene.m_reachExitTask);

		DungeonEventManager.Instance.Raise(new DungeonRoomChangedEvent(null, scene.m_exitRoom, scene.m_entryRoom));
		Assert.Equal(0, task.iCurrentAmount);
		DungeonEventManager.Instance.Raise(new DungeonRoomChangedEvent(null, scene.m_entryRoom, scene.m_exitRoom));
		DungeonEventManager.Instance.Raise(new DungeonRoomChangedEvent(null, scene.m_entryRoom, scene.m_exitRoom));
		Assert.Equal(1, task.iCurrentAmount);
		Assert.Equal(1, m_iCompleted);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void ReachExitTaskFailsWhenEitherPlayerDies(int _iPlayerIndex)
	{
		DungeonScene scene = new DungeonScene();
		ReachExitTask_SO task = StartTask(scene.m_reachExitTask.Set("m_failureCondition", new EntityDataConditionList(true)
			.Set("m_liConditions", new List<IEntityDataCondition> { new EntityDiedCondition() })));

		new[] { scene.m_playerOne, scene.m_playerTwo }[_iPlayerIndex].DestroyEntity(new EntityDestroyData(EntityDestroyData.DestroyReason.Died), false);
		Assert.Equal(1, m_iFailed);
		DungeonEventManager.Instance.Raise(new DungeonRoomChangedEvent(null, scene.m_entryRoom, scene.m_exitRoom));
		Assert.Equal(0, task.iCurrentAmount);
	}

	[Fact]
	public void RescueTaskCountsRescuesUntilComplete()
	{
		new DungeonScene();
		RescueSchoolmateTask_SO task = StartTask(SceneLoad.Asset<RescueSchoolmateTask_SO>(("m_iTargetAmount", 2)));

		for (int i = 0; i < 3; i++)
		{
			DungeonEventManager.Instance.Raise(new LostSchoolmateRescuedEvent(null));
		}
		Assert.Equal(2, task.iCurrentAmount);
		Assert.Equal(1, m_iCompleted);
	}
}
