using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	[Fact]
	public void EndPortalOpensWhenAllPlayersAreInside()
	{
		DungeonScene scene = new DungeonScene();
		GameObject portal = scene.m_endPortal.gameObject;
		Collider playerOne = scene.m_playerOne.gameObject.GetComponent<Collider>();
		Collider playerTwo = scene.m_playerTwo.gameObject.GetComponent<Collider>();
		List<bool> liOpened = new List<bool>();
		DungeonEndPortal.OnDungeonEndPortalEntered += liOpened.Add;

		portal.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<Collider>());
		portal.SendMessage("OnTriggerEnter", playerOne);
		Assert.Empty(liOpened);
		portal.SendMessage("OnTriggerExit", playerOne);
		portal.SendMessage("OnTriggerEnter", playerTwo);
		Assert.Empty(liOpened);
		portal.SendMessage("OnTriggerEnter", playerOne);
		Assert.Equal(new[] { true }, liOpened);
	}

	[Fact]
	public void NewestDungeonManagerDestroysTheOlderOnesObject()
	{
		DungeonManager olderManager = SceneLoad.Spawn<DungeonManager>("Managers");
		olderManager.gameObject.AddComponent<DungeonEventManager>();

		DungeonManager newerManager = SceneLoad.Spawn<DungeonManager>("Managers");

		Assert.Same(newerManager, DungeonManager.Instance);
		Assert.Null(DungeonEventManager.Instance);
	}

	[Fact]
	public void DungeonEventsReachTheirListenersUntilTheManagerIsDestroyed()
	{
		DungeonScene scene = new DungeonScene();
		int iRescued = 0;
		int iModifierChanges = 0;
		DungeonEventManager.Instance.AddListener<LostSchoolmateRescuedEvent>(_event => iRescued++);
		DungeonDifficultyHandler.OnActiveDungeonModifiersChanged += _iActive => iModifierChanges++;

		DungeonEventManager.Instance.Raise(new DungeonStartedEvent(null));
		DungeonEventManager.Instance.Raise(new LostSchoolmateRescuedEvent(null));
		Assert.Equal(1, iRescued);

		Object.Destroy(DungeonEventManager.Instance.gameObject);
		Assert.Null(DungeonEventManager.Instance);
		scene.DifficultyHandler.bToggleModifier(DungeonModifier.Variety);
		Assert.Equal(0, iModifierChanges);
	}
}
