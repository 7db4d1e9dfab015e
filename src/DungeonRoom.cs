/*
 * A dungeon room that knows its neighbours by side, its four portal triggers and spawn data per
 * side, the entities recorded while it was generated, and its map markers split into discovered
 * and undiscovered content. Markers enter the content only while the room is generating or is the
 * current room. A marker whose owner carries an ILineOfSightObject and is out of the player's
 * sight stays undiscovered, with a visibility listener that moves it to discovered the first time
 * it becomes visible. Awake subscribes to portals, entity, drop and marker events, and OnDestroy
 * undoes each subscription. SetInGenerationState(true) must be active while entities spawn for
 * them to be recorded as room entities.
 */
namespace ELLEDEX.DungeonSystem
{
	using System;
	using System.Collections.Generic;
	using LB_Utility.Singletons;
	using LB_Utility.Unity.EventManager;
	using LB_Utility.Unity.OdinInspector;
	using MM.DropFramework;
	using MM.Entities;
	using MM.GameConstants;
	using MM.LineOfSight;
	using MM.World;
	using UnityEngine;

	public class DungeonRoom : WorldRoom
	{
		public enum SlotOrientation
		{
			North,
			East,
			South,
			West
		}

		public enum DungeonRoomType
		{
			Entry,
			Exit,

			[InspectorName("Level Floor: A")]
			FloorA,

			[InspectorName("Level Floor: B")]
			FloorB,

			[InspectorName("Level Floor: C")]
			FloorC
		}

		public enum DungeonEncounterType
		{
			Generic,
			Goal,
			Event,
			Challenge,
			Shop,
			Special
		}

		[DebugWatch]
		private List<(DungeonRoom, SlotOrientation)> m_liAdjacentRooms = new();

		/// <summary>
		/// Objects this room currently listens to for line-of-sight changes, kept so OnDestroy can
		/// unsubscribe any that were never seen.
		/// </summary>
		private List<ILineOfSightObject> m_liRegisteredLoSObjects = new();

		// =======================================================
		// Eigenschaften
		// =======================================================
		[SerializeField] private string m_strDungeonRoomName;

		/// <summary>
		/// While true, spawned entities are recorded and markers are accepted even when this is not
		/// the current room.
		/// </summary>
		private bool m_bInGeneration;

		private List<Entity> m_liRoomEntities;
		/// <summary>
		/// Left unset, this is Generic, the first enum value, which makes bCanTeleportToRoom false
		/// for floor rooms.
		/// </summary>
		DungeonEncounterType m_eEncounterType;

		[SerializeField] private PlayerTeleportationTrigger m_portalNorth;
		[SerializeField] private PlayerTeleportationTrigger m_portalEast;
		[SerializeField] private PlayerTeleportationTrigger m_portalSouth;
		[SerializeField] private PlayerTeleportationTrigger m_portalWest;

		[SerializeField] private WorldRoomSpawnData m_spawnDataNorth;
		[SerializeField] private WorldRoomSpawnData m_spawnDataEast;
		[SerializeField] private WorldRoomSpawnData m_spawnDataSouth;
		[SerializeField] private WorldRoomSpawnData m_spawnDataWest;

		[SerializeField] private WorldRoomSpawnData m_spawnDataTeleport;

		// =======================================================
		// Getter / Setter
		// =======================================================
		public override bool bIsDungeonRoom => true;
		public string strDungeonRoomName => m_strDungeonRoomName;

		public List<(DungeonRoom, SlotOrientation)> liAdjacentRooms =>
			m_liAdjacentRooms;

		public DungeonRoomType eDungeonRoomType { get; private set; }

		// =======================================================
		// Delegates
		// =======================================================

		public static event Action<DungeonRoom> OnDungeonRoomSpawned;
		public static event Action<DungeonRoom, SlotOrientation> TeleportationTriggerEntered;
		public static event Action<DungeonRoom> OnPlayerTeleportToRoom;

		public PlayerTeleportationTrigger PortalNorth =>
			m_portalNorth;

		public PlayerTeleportationTrigger PortalEast =>
			m_portalEast;

		public PlayerTeleportationTrigger PortalSouth =>
			m_portalSouth;

		public PlayerTeleportationTrigger PortalWest =>
			m_portalWest;

		public WorldRoomSpawnData SpawnDataNorth =>
			m_spawnDataNorth;

		public WorldRoomSpawnData SpawnDataEast =>
			m_spawnDataEast;

		public WorldRoomSpawnData SpawnDataSouth =>
			m_spawnDataSouth;

		public WorldRoomSpawnData SpawnDataWest =>
			m_spawnDataWest;

		public WorldRoomSpawnData SpawnDataTeleport => m_spawnDataTeleport;

		// =======================================================
		// Unity Funktionen
		// =======================================================
		#region Unity Functions

		void Awake()
		{
			PortalNorth.OnPlayerEntered += OnTeleportationTriggerEntered;
			PortalEast.OnPlayerEntered += OnTeleportationTriggerEntered;
			PortalSouth.OnPlayerEntered += OnTeleportationTriggerEntered;
			PortalWest.OnPlayerEntered += OnTeleportationTriggerEntered;

			// Listeners run during Awake, inside instantiation, so any type set later through
			// SetDungeonRoomType or SetEncounterType is not in place yet.
			OnDungeonRoomSpawned?.Invoke(this);

			// Either event manager may be absent. In that case the room simply gets no entity or
			// drop notifications.
			if (UnityEventManager<EntityEvent>.Instance != null)
			{
				UnityEventManager<EntityEvent>.Instance.AddListener<EntitySpawnedEvent>(OnEntitySpawned);
				UnityEventManager<EntityEvent>.Instance.AddListener<EntityDestroyedEvent>(OnEntityDestroyed);
			}

			if (UnityEventManager<DropEvent>.Instance != null)
			{
				UnityEventManager<DropEvent>.Instance.AddListener<DropDataCreatedEvent>(OnDropEvent);
			}
			MapMarkerConstants.s_MapMarkerObjectInitialized += OnMapMarkerObjectInitialized;
			MapMarkerConstants.s_MapMarkerObjectUpdated += OnMapMarkerObjectUpdated;
		}

		void OnDestroy()
		{
			PortalNorth.OnPlayerEntered -= OnTeleportationTriggerEntered;
			PortalEast.OnPlayerEntered -= OnTeleportationTriggerEntered;
			PortalSouth.OnPlayerEntered -= OnTeleportationTriggerEntered;
			PortalWest.OnPlayerEntered -= OnTeleportationTriggerEntered;

			// Only objects still awaiting discovery remain in the list, because objects that
			// became visible removed themselves.
			if (m_roomContent != null)
			{
				for (int i = 0; i < m_liRegisteredLoSObjects.Count; i++)
				{
					ILineOfSightObject losObject = m_liRegisteredLoSObjects[i];
					losObject.OnLineOfSightVisibilityChanged -= OnLineOfSightOfObjectChanged;
				}
			}

			UnityEventManager<EntityEvent>.Instance?.RemoveListener<EntitySpawnedEvent>(OnEntitySpawned);
			UnityEventManager<EntityEvent>.Instance?.RemoveListener<EntityDestroyedEvent>(OnEntityDestroyed);

			UnityEventManager<DropEvent>.Instance?.RemoveListener<DropDataCreatedEvent>(OnDropEvent);
			MapMarkerConstants.s_MapMarkerObjectInitialized -= OnMapMarkerObjectInitialized;
			MapMarkerConstants.s_MapMarkerObjectUpdated -= OnMapMarkerObjectUpdated;

			// Dropping every subscriber keeps listeners from holding on to a destroyed room.
			OnRoomContentChanged = null;
		}

		#endregion Unity Functions

		public void SetInGenerationState(bool _bInGeneration)
		{
			m_bInGeneration = _bInGeneration;
		}

		public void AddAdjacentRoom(DungeonRoom _dungeonRoom, SlotOrientation _eSlotOrientation)
		{
			// A null room, or a room already registered on the same side, is ignored, so repeated
			// linking adds nothing.
			if (m_liAdjacentRooms.Contains((_dungeonRoom, _eSlotOrientation)) || _dungeonRoom == null)
			{
				return;
			}

			m_liAdjacentRooms.Add((_dungeonRoom, _eSlotOrientation));
		}

		public void SetDungeonRoomType(DungeonRoomType _eType)
		{
			eDungeonRoomType = _eType;
		}

		public override void SetCurrentRoom(bool _bCurrentRoom)
		{
			base.SetCurrentRoom(_bCurrentRoom);
		}

		public void SetEncounterType(DungeonEncounterType _eEncounterType)
		{
			m_eEncounterType = _eEncounterType;
		}

		protected override void AddMapMarkerToRoomContent(IMapMarker _mapMarker, bool _bForceDiscovered = false)
		{
			// A marker is discovered when forced or when its owner is already in the player's line
			// of sight. Otherwise it goes to undiscovered content.
			bool bInPlayerLineOfSight = false;
			ILineOfSightObject losObject = _mapMarker.goOwner.GetComponent<ILineOfSightObject>();
			if (losObject != null)
			{
				bInPlayerLineOfSight = LineOfSightManager.Instance.bIsObjectInPlayerLineOfSight(losObject);
			}

			if (_bForceDiscovered || bInPlayerLineOfSight)
			{
				m_roomContent.AddContent(ref m_roomContent.m_dictDiscoveredContent, _mapMarker);
				OnRoomContentChanged?.Invoke(this, m_roomContent);
			}
			else
			{
				m_roomContent.AddContent(ref m_roomContent.m_dictUndiscoveredContent, _mapMarker);
				// An undiscovered marker without a line-of-sight component gets no listener, so
				// only a later forced or re-added call can move it to discovered.
				if (losObject != null)
				{
					m_liRegisteredLoSObjects.Add(losObject);
					losObject.OnLineOfSightVisibilityChanged += OnLineOfSightOfObjectChanged;
				}

				OnRoomContentChanged?.Invoke(this, m_roomContent);
			}
		}

		protected override void RemoveMapMarkerFromRoomContent(IMapMarker _mapMarker)
		{
			// Removal touches only the discovered content.
			m_roomContent.RemoveContent(ref m_roomContent.m_dictDiscoveredContent, _mapMarker);
			OnRoomContentChanged?.Invoke(this, m_roomContent);
		}

		protected override void OnMapMarkerObjectInitialized(IMapMarker _mapMarker, bool _bForceDiscover = false)
		{
			// Markers of type None are never shown on the map, so they are skipped here.
			if (_mapMarker.eMapMarkerType == MapMarkerType.None)
			{
				return;
			}

			// Markers reported while the room is neither generating nor current are not stored at
			// all.
			if (m_bInGeneration || bIsCurrentRoom)
			{
				AddMapMarkerToRoomContent(_mapMarker, _bForceDiscover);
			}
		}

		protected override void OnMapMarkerObjectUpdated(IMapMarker _mapMarker)
		{
			// Updates are ignored unless this is the current room.
			if (!bIsCurrentRoom)
			{
				return;
			}

			// Removing first lets a changed marker type re-sort it, and a type of None drops it
			// entirely. Its old line-of-sight listener goes with it, so a re-add watches it once.
			m_roomContent.RemoveFromContent(_mapMarker);
			ILineOfSightObject losObject = _mapMarker.goOwner.GetComponent<ILineOfSightObject>();
			if (losObject != null)
			{
				losObject.OnLineOfSightVisibilityChanged -= OnLineOfSightOfObjectChanged;
				m_liRegisteredLoSObjects.Remove(losObject);
			}
			if (_mapMarker.eMapMarkerType != MapMarkerType.None)
			{
				AddMapMarkerToRoomContent(_mapMarker);
			}
			OnRoomContentChanged?.Invoke(this, m_roomContent);
		}

		private void OnLineOfSightOfObjectChanged(ILineOfSightObject _losObject, bool _bInLineOfSight)
		{
			// Only becoming visible matters. Hiding again does not move a marker back to
			// undiscovered.
			if (!_bInLineOfSight)
			{
				return;
			}

			// The marker is looked up on the line-of-sight object's parent game object, not on the
			// object itself.
			IMapMarker mapMarker = _losObject.IGetParentGameObject().GetComponent<IMapMarker>();
			m_roomContent.AddContent(ref m_roomContent.m_dictDiscoveredContent, mapMarker);
			m_roomContent.RemoveContent(ref m_roomContent.m_dictUndiscoveredContent, mapMarker);
			// Unsubscribing here makes discovery a one-time transition per object.
			_losObject.OnLineOfSightVisibilityChanged -= OnLineOfSightOfObjectChanged;
			m_liRegisteredLoSObjects.Remove(_losObject);

			OnRoomContentChanged?.Invoke(this, m_roomContent);
		}

		void OnDropEvent(DropDataCreatedEvent _event)
		{
			if(!bIsCurrentRoom)
			{
				return;
			}

			// For each drop from the pool, the room subscribes to each spawned object's
			// initialization. Null entries are skipped. Markers are added once the drop objects
			// finish initializing.
			for (int i = 0; i < _event.m_liDropData.Count; i++)
			{
				RuntimeDropData dropData = _event.m_liDropData[i];
				if (dropData.m_bCanDropFromPool)
				{
					for (int j = 0; j < dropData.m_liDropObjects.Count; j++)
					{
						DropObject dropObject = dropData.m_liSpawnedDropObjects[j];
						if (dropObject == null)
						{
							continue;
						}

						dropObject.DropObjectInitialized += OnDropObjectInitialized;
					}
				}
			}
		}

		void OnDropObjectInitialized(DropObject _dropObject)
		{
			// Drops are always forced into discovered content, whatever the line of sight.
			AddMapMarkerToRoomContent(_dropObject, true);
			_dropObject.OnDropPickUp += OnDropPickedUp;
			// This is a one-shot subscription, so a drop object is added only once even if it
			// initializes again.
			_dropObject.DropObjectInitialized -= OnDropObjectInitialized;
		}

		void OnDropPickedUp(DropObject _dropObject)
		{
			// A pickup is ignored when the room is neither generating nor current, or when the
			// drop has no marker type.
			if((!m_bInGeneration && !bIsCurrentRoom) || _dropObject.eMapMarkerType == MapMarkerType.None)
			{
				return;
			}

			RemoveMapMarkerFromRoomContent(_dropObject);
		}

		void OnEntitySpawned(EntitySpawnedEvent _event)
		{
			// Only entities spawned during generation count as belonging to this room. Later
			// spawns are not tracked or cleared by ClearRoom.
			if(!m_bInGeneration)
			{
				return;
			}

			AddRoomEntity(_event.m_entitySender);
		}

		public void OnEntityBecameCompanion(Entity _entitySender)
		{
			m_liRoomEntities.Remove(_entitySender);
		}

		public void AddRoomEntity(Entity _entity)
		{
			// The list is created lazily. Until the first entity, ClearRoom and OnEntityDestroyed
			// treat the room as empty.
			if(m_liRoomEntities == null)
			{
				m_liRoomEntities = new List<Entity>();
			}

			// The entity is recorded even when its marker type is None, so ClearRoom still reaches
			// it.
			m_liRoomEntities.Add(_entity);

			if(_entity.eMapMarkerType == MapMarkerType.None)
			{
				return;
			}

			AddMapMarkerToRoomContent(_entity);
		}

		private void OnEntityDestroyed(EntityDestroyedEvent _event)
		{
			// Only entities this room recorded are handled. Other rooms receive the same event and
			// filter in the same way.
			if(m_liRoomEntities == null || !m_liRoomEntities.Contains(_event.m_entitySender))
			{
				return;
			}

			m_liRoomEntities.Remove(_event.m_entitySender);
			m_roomContent.RemoveFromContent(_event.m_entitySender);
		}

		/// <summary>
		/// Checks if teleportation to this Room is allowed
		/// This is separated in case the room is unlocked but not yet discovered
		/// </summary>
		/// <returns>True if it can be teleported to, false otherwise</returns>
		public override bool bCanTeleportToRoom()
		{
			// Entry and Exit rooms are always reachable. Any other room needs an encounter type
			// other than Generic. For example, a FloorA room with encounter Shop returns true,
			// while a FloorB room with encounter Generic returns false.
			switch (eDungeonRoomType)
			{
				case DungeonRoomType.Entry:
				case DungeonRoomType.Exit:
					return true;
			}
			switch (m_eEncounterType)
			{
				case DungeonEncounterType.Goal:
				case DungeonEncounterType.Event:
				case DungeonEncounterType.Challenge:
				case DungeonEncounterType.Shop:
				case DungeonEncounterType.Special:
					return true;
			}
			return false;
		}

		public override void RoomTeleportation()
		{
			OnPlayerTeleportToRoom?.Invoke(this);
		}

		void OnTeleportationTriggerEntered(PlayerTeleportationTrigger _trigger)
		{
			// Maps the trigger instance back to its side. A trigger that is none of the four
			// portals raises nothing.
			if (_trigger == PortalNorth)
			{
				TeleportationTriggerEntered?.Invoke(this, SlotOrientation.North);
			}
			else if (_trigger == PortalEast)
			{
				TeleportationTriggerEntered?.Invoke(this, SlotOrientation.East);
			}
			else if (_trigger == PortalSouth)
			{
				TeleportationTriggerEntered?.Invoke(this, SlotOrientation.South);
			}
			else if (_trigger == PortalWest)
			{
				TeleportationTriggerEntered?.Invoke(this, SlotOrientation.West);
			}
		}

		public WorldRoomSpawnData GetSpawnsFromSlot(SlotOrientation _eSlotOrientation)
		{
			// The switch has no default arm, so a value outside the four named sides makes the
			// expression throw.
			return _eSlotOrientation switch
			{
				SlotOrientation.North => SpawnDataNorth,
				SlotOrientation.East  => SpawnDataEast,
				SlotOrientation.South => SpawnDataSouth,
				SlotOrientation.West  => SpawnDataWest
			};
		}

		public void ClearRoom(bool _bOnlyHostileEntities)
		{
			if (m_liRoomEntities == null)
			{
				return;
			}

			// Backwards, as each destroyed entity leaves the list at once.
			for (int i = m_liRoomEntities.Count - 1; i >= 0; i--)
			{
				// With the flag set, only entities whose affiliation is Hostile are destroyed.
				// Otherwise every recorded entity is destroyed, all with the RoomReset reason.
				if(_bOnlyHostileEntities)
				{
					if(m_liRoomEntities[i].DataSheetInstance.eAffiliation == EntityDataEnums.Affiliation.Hostile)
					{
						m_liRoomEntities[i].DestroyEntity(new EntityDestroyData(EntityDestroyData.DestroyReason.RoomReset), true);
					}
				}
				else
				{
					m_liRoomEntities[i].DestroyEntity(new EntityDestroyData(EntityDestroyData.DestroyReason.RoomReset), true);
				}
			}
		}
	}
}
