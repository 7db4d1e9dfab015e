// The example's scene, built as a scene load would build it: the objects the dungeon scripts need, with their
// serialized fields set. The tests build it too.
using System;
using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.Tasks;
using LB_Utility.Unity;
using LB_Utility.Unity.EventManager;
using LB_Utility.Unity.ScriptableObjectVariables;
using MM.Audio;
using MM.Entities;
using MM.Entities.PossessionSystem;
using MM.GameConstants;
using MM.GameState;
using MM.PlayerProgression;
using MM.World;
using UnityEngine;

public class DungeonScene
{
	public readonly ProgressionMilestoneBase_SO[] m_arModifierMilestones =
		{ SceneLoad.Asset<ProgressionMilestoneBase_SO>(), SceneLoad.Asset<ProgressionMilestoneBase_SO>(), SceneLoad.Asset<ProgressionMilestoneBase_SO>() };
	/// <summary>
	/// Variety, volume, champion, and all modifiers active.
	/// </summary>
	public readonly BoolVariable_SO[] m_arModifierVariables =
		{ SceneLoad.Asset<BoolVariable_SO>(), SceneLoad.Asset<BoolVariable_SO>(), SceneLoad.Asset<BoolVariable_SO>(), SceneLoad.Asset<BoolVariable_SO>() };
	public readonly Entity m_playerOne = Player("Player One");
	public readonly Entity m_playerTwo = Player("Player Two");
	public readonly EnterDungeonGameEvent m_enterDungeon;
	public readonly DungeonRoom m_entryRoom;
	public readonly DungeonRoom m_exitRoom;
	public readonly DungeonEndPortal m_endPortal;
	public readonly ReachExitTask_SO m_reachExitTask = ScriptableObject.CreateInstance<ReachExitTask_SO>();

	public DungeonDifficultyHandler DifficultyHandler { get; private set; }

	public DungeonScene()
	{
		SceneLoad.Spawn<DungeonEventManager>("DungeonEventManager");
		SceneLoad.Spawn<UnityEventManager<EntityEvent>>("EntityEventManager");
		SceneLoad.Spawn<GameConstants>("GameConstants", ("m_fxConstants", new FXConstants()
			.Set("m_enableDungeonModifierSfx", Sfx("ModifierEnabled"))
			.Set("m_disableDungeonModifierSfx", Sfx("ModifierDisabled"))));
		SceneLoad.Spawn<GameplaySFXHelper>("GameplaySFX", ("m_audioSource", SceneLoad.Spawn<AudioSource>("GameplaySFX AudioSource")));

		SceneLoad.Spawn<EntityPossessionManager>("EntityPossessionManager", ("m_liPlayerControllers", new List<PlayerEntityController>
			{ m_playerOne.gameObject.GetComponent<PlayerEntityController>(), m_playerTwo.gameObject.GetComponent<PlayerEntityController>() }));
		GameStateManager.iTotalPlayerCount = 2;

		StartDifficultyHandler();

		m_enterDungeon = SceneLoad.Spawn<EnterDungeonGameEvent>("Dungeon Entrance",
			("m_bShowModifierWarning", true), ("m_bUseDungeonModifier", true), ("m_enterDungeonSfx", Sfx("EnterDungeon")));

		m_entryRoom = Room("Entry Room", DungeonRoom.DungeonRoomType.Entry);
		m_exitRoom = Room("Exit Room", DungeonRoom.DungeonRoomType.Exit);
		m_entryRoom.AddAdjacentRoom(m_exitRoom, DungeonRoom.SlotOrientation.North);
		m_exitRoom.AddAdjacentRoom(m_entryRoom, DungeonRoom.SlotOrientation.South);

		m_endPortal = SceneLoad.Spawn<DungeonEndPortal>("Dungeon End Portal", ("m_bPlayTeleportationFx", true));
	}

	/// <summary>
	/// A difficulty handler on the scene's milestones and variables, started by an OrderedInitializer.
	/// </summary>
	public DungeonDifficultyHandler StartDifficultyHandler()
	{
		DifficultyHandler = SceneLoad.Spawn<DungeonDifficultyHandler>("DungeonDifficultyHandler",
			("m_varietyModifierMilestone", m_arModifierMilestones[0]),
			("m_volumeModifierMilestone", m_arModifierMilestones[1]),
			("m_bossModifierMilestone", m_arModifierMilestones[2]),
			("m_varietyModifierActive", m_arModifierVariables[0]),
			("m_volumeModifierActive", m_arModifierVariables[1]),
			("m_championModifierActive", m_arModifierVariables[2]),
			("m_allModifiersActive", m_arModifierVariables[3]));
		SceneLoad.Spawn<OrderedInitializer>("OrderedInitializer", ("m_liInitializables", new List<MonoBehaviour> { DifficultyHandler }));
		return DifficultyHandler;
	}

	public static AudioClipData Sfx(string _strName) => SceneLoad.Asset<AudioClipData>(("m_audioClip", new AudioClip { name = _strName }));

	/// <summary>
	/// A room with its four portals.
	/// </summary>
	public static DungeonRoom Room(string _strName, DungeonRoom.DungeonRoomType _eType)
	{
		(string, object)[] arPortals = Array.ConvertAll(new[] { "m_portalNorth", "m_portalEast", "m_portalSouth", "m_portalWest" },
			_strField => (_strField, (object)SceneLoad.Spawn<PlayerTeleportationTrigger>(_strName + " " + _strField)));
		DungeonRoom room = SceneLoad.Spawn<DungeonRoom>(_strName, arPortals);
		room.SetDungeonRoomType(_eType);
		return room;
	}

	/// <summary>
	/// A player: its entity, controller and collider, tagged "Player".
	/// </summary>
	private static Entity Player(string _strName)
	{
		Entity entity = SceneLoad.Spawn<Entity>(_strName);
		entity.gameObject.tag = "Player";
		entity.gameObject.AddComponent<PlayerEntityController>().Set("m_possessedEntity", entity);
		entity.gameObject.AddComponent<Collider>();
		return entity;
	}
}
