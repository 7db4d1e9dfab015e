using System;
using System.Collections.Generic;
using LB_Utility.Singletons;
using UnityEngine;

namespace MM.World
{
	public enum MapMarkerType
	{
		None,
		Entity,
		Drop
	}

	public interface IMapMarker
	{
		GameObject goOwner { get; }
		MapMarkerType eMapMarkerType { get; }
	}

	/// <summary>
	/// Map markers of a room by marker type, split into discovered and undiscovered ones.
	/// </summary>
	public class WorldRoomContent
	{
		public Dictionary<MapMarkerType, List<IMapMarker>> m_dictDiscoveredContent;
		public Dictionary<MapMarkerType, List<IMapMarker>> m_dictUndiscoveredContent;

		public void AddContent(ref Dictionary<MapMarkerType, List<IMapMarker>> _dictContent, IMapMarker _mapMarker)
		{
			_dictContent ??= new();
			if (!_dictContent.TryGetValue(_mapMarker.eMapMarkerType, out List<IMapMarker> liMarkers))
			{
				liMarkers = _dictContent[_mapMarker.eMapMarkerType] = new();
			}

			if (!liMarkers.Contains(_mapMarker))
			{
				liMarkers.Add(_mapMarker);
			}
		}

		/// <summary>
		/// Removes the marker under any type, so one whose type changed is found too.
		/// </summary>
		public void RemoveContent(ref Dictionary<MapMarkerType, List<IMapMarker>> _dictContent, IMapMarker _mapMarker)
		{
			if (_dictContent == null)
			{
				return;
			}

			foreach (List<IMapMarker> liMarkers in _dictContent.Values)
			{
				liMarkers.Remove(_mapMarker);
			}
		}

		public void RemoveFromContent(IMapMarker _mapMarker)
		{
			RemoveContent(ref m_dictDiscoveredContent, _mapMarker);
			RemoveContent(ref m_dictUndiscoveredContent, _mapMarker);
		}
	}

	public abstract class WorldRoom : MonoBehaviour
	{
		protected WorldRoomContent m_roomContent = new();

		public Action<WorldRoom, WorldRoomContent> OnRoomContentChanged;

		public abstract bool bIsDungeonRoom { get; }
		public bool bIsCurrentRoom { get; private set; }

		public virtual void SetCurrentRoom(bool _bCurrentRoom) => bIsCurrentRoom = _bCurrentRoom;

		public abstract bool bCanTeleportToRoom();
		public abstract void RoomTeleportation();

		protected abstract void AddMapMarkerToRoomContent(IMapMarker _mapMarker, bool _bForceDiscovered = false);
		protected abstract void RemoveMapMarkerFromRoomContent(IMapMarker _mapMarker);
		protected abstract void OnMapMarkerObjectInitialized(IMapMarker _mapMarker, bool _bForceDiscover = false);
		protected abstract void OnMapMarkerObjectUpdated(IMapMarker _mapMarker);
	}

	public class PlayerTeleportationTrigger : MonoBehaviour
	{
		public event Action<PlayerTeleportationTrigger> OnPlayerEntered;

		private void OnTriggerEnter(Collider _other)
		{
			if (_other.CompareTag("Player"))
			{
				OnPlayerEntered?.Invoke(this);
			}
		}
	}

	/// <summary>
	/// The spawn points of one side of a room.
	/// </summary>
	[Serializable]
	public class WorldRoomSpawnData
	{
		[SerializeField] private List<GameObject> m_liSpawnPoints = new();
	}
}

namespace MM.LineOfSight
{
	public interface ILineOfSightObject
	{
		event Action<ILineOfSightObject, bool> OnLineOfSightVisibilityChanged;
		GameObject IGetParentGameObject();
	}

	/// <summary>
	/// An object the players may see; what they see is the engine's raycasts, which set its visibility.
	/// </summary>
	public class LineOfSightObject : MonoBehaviour, ILineOfSightObject
	{
		public event Action<ILineOfSightObject, bool> OnLineOfSightVisibilityChanged;

		public bool bInPlayerLineOfSight { get; private set; }

		public GameObject IGetParentGameObject() => gameObject;

		public void SetInPlayerLineOfSight(bool _bInLineOfSight)
		{
			if (bInPlayerLineOfSight == _bInLineOfSight)
			{
				return;
			}

			bInPlayerLineOfSight = _bInLineOfSight;
			OnLineOfSightVisibilityChanged?.Invoke(this, _bInLineOfSight);
		}
	}

	public class LineOfSightManager : MonoBehaviourSingleton<LineOfSightManager>
	{
		public bool bIsObjectInPlayerLineOfSight(ILineOfSightObject _losObject) =>
			_losObject is LineOfSightObject losObject && losObject.bInPlayerLineOfSight;
	}
}
