// Plays the engine's part for one short run: builds the scene, then plays as a player would and prints what
// each step gave.
using System;
using ELLEDEX.DungeonSystem;
using MM.World.Story;
using UnityEngine;

DungeonDifficultyHandler.OnActiveDungeonModifiersChanged += _iActive => Console.WriteLine($"Active dungeon modifiers: {_iActive}");
DungeonScene scene = new DungeonScene();

EnterDungeonGameEvent.OnShowDungeonModifierWarning += _enterDungeon =>
{
	Console.WriteLine("Warning: not all unlocked dungeon modifiers are on. The player enters anyway.");
	_enterDungeon();
};
EnterDungeonGameEvent.s_enterDungeonEvent += (_goInteractor, _goOwner) =>
	Console.WriteLine($"{_goInteractor.name} enters the dungeon through {_goOwner.name} (modifiers applied: {EnterDungeonGameEvent.s_bDungeonModifierActive})");
DungeonEndPortal.OnDungeonEndPortalEntered += _bPlayFx => Console.WriteLine($"Both players are in the end portal: the dungeon is left (teleport fx: {_bPlayFx})");

scene.m_reachExitTask.OnTaskUpdated += _task => Console.WriteLine($"Task '{_task.name}': {_task.iCurrentAmount} done");
scene.m_reachExitTask.OnTaskCompleted += _task => Console.WriteLine($"Task '{_task.name}' completed");
scene.m_reachExitTask.StartTask();

StoryStateHandler.ActiveStoryState.eStoryState = StoryState.FinishedSecondDungeonsPlayingAsLili;
Console.WriteLine($"Toggle the variety modifier: now {(scene.DifficultyHandler.bToggleModifier(DungeonModifier.Variety) ? "on" : "off")}");

scene.m_enterDungeon.OnActivation(scene.m_playerOne.gameObject, scene.m_enterDungeon.gameObject);

Console.WriteLine($"The players move from {scene.m_entryRoom.name} into {scene.m_exitRoom.name}");
scene.m_exitRoom.SetCurrentRoom(true);
DungeonEventManager.Instance.Raise(new DungeonRoomChangedEvent(scene.m_exitRoom.gameObject, scene.m_entryRoom, scene.m_exitRoom));

Console.WriteLine("Both players walk into the end portal");
scene.m_endPortal.gameObject.SendMessage("OnTriggerEnter", scene.m_playerOne.gameObject.GetComponent<Collider>());
scene.m_endPortal.gameObject.SendMessage("OnTriggerEnter", scene.m_playerTwo.gameObject.GetComponent<Collider>());
