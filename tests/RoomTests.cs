using System.Collections.Generic;
using System.Linq;
using ELLEDEX.DungeonSystem;
using LB_Utility.Unity.EventManager;
using MM.DropFramework;
using MM.Entities;
using MM.GameConstants;
using MM.LineOfSight;
using MM.World;
using UnityEngine;
using Xunit;
using static ELLEDEX.DungeonSystem.DungeonRoom;

public class RoomTests
{
	private static bool bHolds(Dictionary<MapMarkerType, List<IMapMarker>> _dictContent, IMapMarker _mapMarker) =>
		_dictContent != null && _dictContent.Values.Any(_liMarkers => _liMarkers.Contains(_mapMarker));

	private static Entity SpawnEntity(EntityDataSheet _dataSheet = null, bool _bWithLineOfSight = false)
	{
		GameObject go = new GameObject("Entity");
		go.SetActive(false);
		if (_bWithLineOfSight)
		{
			go.AddComponent<LineOfSightObject>();
		}
		Entity entity = go.AddComponent<Entity>().Set("m_dataSheet", _dataSheet);
		go.SetActive(true);
		return entity;
	}

	[Fact]
	public void RoomLayoutAndTravel()
	{
		List<DungeonRoom> liSpawnedRooms = new List<DungeonRoom>();
		OnDungeonRoomSpawned += liSpawnedRooms.Add;
		DungeonRoom room = DungeonScene.Room("Room", DungeonRoomType.FloorA);
		DungeonRoom exitRoom = DungeonScene.Room("Exit Room", DungeonRoomType.Exit);
		Assert.Equal(new[] { room, exitRoom }, liSpawnedRooms);

		room.AddAdjacentRoom(exitRoom, SlotOrientation.East);
		room.AddAdjacentRoom(exitRoom, SlotOrientation.East);
		room.AddAdjacentRoom(null, SlotOrientation.West);
		Assert.Equal(new[] { (exitRoom, SlotOrientation.East) }, room.liAdjacentRooms);

		(DungeonRoom, SlotOrientation) portalEntered = default;
		TeleportationTriggerEntered += (_room, _eSide) => portalEntered = (_room, _eSide);
		GameObject player = new GameObject("Player") { tag = "Player" };
		room.PortalEast.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<Collider>());
		Assert.Equal((room, SlotOrientation.East), portalEntered);

		DungeonRoom teleportedTo = null;
		OnPlayerTeleportToRoom += _room => teleportedTo = _room;
		exitRoom.RoomTeleportation();
		Assert.Same(exitRoom, teleportedTo);

		WorldRoomSpawnData spawnDataWest = new WorldRoomSpawnData();
		room.Set("m_spawnDataWest", spawnDataWest);
		Assert.Same(spawnDataWest, room.GetSpawnsFromSlot(SlotOrientation.West));
		Assert.Null(room.GetSpawnsFromSlot(SlotOrientation.North));
	}

	[Fact]
	public void TeleportPermissionFollowsRoomAndEncounterType()
	{
		DungeonRoom room = DungeonScene.Room("Room", DungeonRoomType.FloorB);
		Assert.False(room.bCanTeleportToRoom());

		room.SetEncounterType(DungeonEncounterType.Shop);
		Assert.True(room.bCanTeleportToRoom());

		room.SetEncounterType(DungeonEncounterType.Generic);
		room.SetDungeonRoomType(DungeonRoomType.Entry);
		Assert.True(room.bCanTeleportToRoom());
	}

	[Fact]
	public void ClearRoomDestroysHostileRoomEntitiesOrAll()
	{
		new DungeonScene();
		DungeonRoom room = DungeonScene.Room("Room", DungeonRoomType.FloorA);
		EntityDataSheet hostileSheet = SceneLoad.Asset<EntityDataSheet>(("m_eAffiliation", EntityDataEnums.Affiliation.Hostile));
		EntityDataSheet friendlySheet = SceneLoad.Asset<EntityDataSheet>();
		Entity outsider = SpawnEntity(hostileSheet);
		room.SetInGenerationState(true);
		Entity[] arHostiles = { SpawnEntity(hostileSheet), SpawnEntity(hostileSheet), SpawnEntity(hostileSheet) };
		Entity friend = SpawnEntity(friendlySheet);
		Entity companion = SpawnEntity(hostileSheet);
		room.SetInGenerationState(false);
		room.OnEntityBecameCompanion(companion);

		room.ClearRoom(true);
		Assert.All(arHostiles, _entity => Assert.True(_entity.bIsDead));
		Assert.False(friend.bIsDead);

		room.ClearRoom(false);
		Assert.True(friend.bIsDead);
		Assert.False(companion.bIsDead);
		Assert.False(outsider.bIsDead);
	}

	[Fact]
	public void EntityMarkersAreRevealedWhenFirstSeen()
	{
		new DungeonScene();
		SceneLoad.Spawn<LineOfSightManager>("LineOfSightManager");
		DungeonRoom room = DungeonScene.Room("Room", DungeonRoomType.FloorA);
		WorldRoomContent content = null;
		int iContentChanges = 0;
		room.OnRoomContentChanged += (_room, _content) => { content = _content; iContentChanges++; };

		room.SetInGenerationState(true);
		Entity hidden = SpawnEntity(_bWithLineOfSight: true);
		Entity unwatched = SpawnEntity();
		room.SetInGenerationState(false);
		Assert.True(bHolds(content.m_dictUndiscoveredContent, hidden));
		Assert.False(bHolds(content.m_dictDiscoveredContent, unwatched));

		hidden.gameObject.GetComponent<LineOfSightObject>().SetInPlayerLineOfSight(true);
		Assert.True(bHolds(content.m_dictDiscoveredContent, hidden));
		Assert.False(bHolds(content.m_dictUndiscoveredContent, hidden));

		room.SetCurrentRoom(true);
		Entity inSight = SpawnEntity(_bWithLineOfSight: true);
		inSight.gameObject.GetComponent<LineOfSightObject>().SetInPlayerLineOfSight(true);
		MapMarkerConstants.s_MapMarkerObjectInitialized(inSight, false);
		Assert.True(bHolds(content.m_dictDiscoveredContent, inSight));
		unwatched.Set("m_eMapMarkerType", MapMarkerType.None);
		MapMarkerConstants.s_MapMarkerObjectUpdated(unwatched);
		Assert.False(bHolds(content.m_dictUndiscoveredContent, unwatched));

		hidden.DestroyEntity(new EntityDestroyData(EntityDestroyData.DestroyReason.Died), false);
		Assert.False(bHolds(content.m_dictDiscoveredContent, hidden));
		Assert.Equal(5, iContentChanges);
	}

	[Fact]
	public void DropsOfTheCurrentRoomAreShownUntilPickedUp()
	{
		SceneLoad.Spawn<UnityEventManager<DropEvent>>("DropEventManager");
		DungeonRoom room = DungeonScene.Room("Room", DungeonRoomType.FloorA);
		WorldRoomContent content = null;
		room.OnRoomContentChanged += (_room, _content) => content = _content;
		DropBase drop = SceneLoad.Asset<DropBase>();
		DropObject dropObject = SceneLoad.Spawn<DropObject>("Drop");
		RuntimeDropData dropData = new RuntimeDropData { m_bCanDropFromPool = true, m_liDropObjects = { drop }, m_liSpawnedDropObjects = { dropObject } };

		UnityEventManager<DropEvent>.Instance.Raise(new DropDataCreatedEvent(new List<RuntimeDropData> { dropData }));
		dropObject.Initialize(drop);
		Assert.Null(content);

		room.SetCurrentRoom(true);
		UnityEventManager<DropEvent>.Instance.Raise(new DropDataCreatedEvent(new List<RuntimeDropData> { dropData }));
		dropObject.Initialize(drop);
		Assert.True(bHolds(content.m_dictDiscoveredContent, dropObject));

		dropObject.PickUp();
		Assert.False(bHolds(content.m_dictDiscoveredContent, dropObject));
	}
}
