using System;
using System.Collections.Generic;
using LB_Utility.Unity.EventManager;
using MM.World;
using UnityEngine;

namespace MM.DropFramework
{
	public static class DropEntry
	{
		public enum DropType
		{
			Currency,
			Artifact
		}
	}

	public class DropBase : ScriptableObject
	{
		[SerializeField] private DropEntry.DropType m_eDropType;
		[SerializeField] private int m_iResourceValue = 1;

		public DropEntry.DropType eDropType => m_eDropType;
		public int iResourceValue => m_iResourceValue;
	}

	public class ArtifactData : ScriptableObject
	{
		[SerializeField] private string m_strGuid = Guid.NewGuid().ToString();

		public string strGuid => m_strGuid;
	}

	public class ArtifactDrop : DropBase
	{
		[SerializeField] private ArtifactData m_selectedArtifactData;

		public ArtifactData SelectedArtifactData => m_selectedArtifactData;
	}

	/// <summary>
	/// A drop lying in the world: initialised with its drop, then picked up.
	/// </summary>
	public class DropObject : MonoBehaviour, IMapMarker
	{
		[SerializeField] private MapMarkerType m_eMapMarkerType = MapMarkerType.Drop;

		public event Action<DropObject> DropObjectInitialized;
		public event Action<DropObject> OnDropPickUp;

		public DropBase DropBase { get; private set; }
		public GameObject goOwner => gameObject;
		public MapMarkerType eMapMarkerType => m_eMapMarkerType;

		public void Initialize(DropBase _dropBase)
		{
			DropBase = _dropBase;
			DropObjectInitialized?.Invoke(this);
		}

		public void PickUp()
		{
			OnDropPickUp?.Invoke(this);
			UnityEventManager<DropEvent>.Instance?.Raise(new DropPickUpEvent(DropBase.eDropType, DropBase.iResourceValue, this));
		}
	}

	/// <summary>
	/// The drops of one source: those it may drop and the objects spawned for them.
	/// </summary>
	public class RuntimeDropData
	{
		public bool m_bCanDropFromPool;
		public List<DropBase> m_liDropObjects = new();
		public List<DropObject> m_liSpawnedDropObjects = new();
	}

	public abstract class DropEvent : GameEvent { }

	public class DropDataCreatedEvent : DropEvent
	{
		public List<RuntimeDropData> m_liDropData;

		public DropDataCreatedEvent(List<RuntimeDropData> _liDropData)
		{
			m_liDropData = _liDropData;
		}
	}

	public class DropPickUpEvent : DropEvent
	{
		public DropEntry.DropType m_eDropType;
		public int m_iResourceValue;
		public DropObject m_dropObject;

		public DropPickUpEvent(DropEntry.DropType _eDropType, int _iResourceValue, DropObject _dropObject)
		{
			m_eDropType = _eDropType;
			m_iResourceValue = _iResourceValue;
			m_dropObject = _dropObject;
		}
	}
}
