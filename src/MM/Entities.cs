using System;
using System.Collections.Generic;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using MM.DataConditions;
using MM.DataConditions.GenericDataConditionComparers;
using MM.World;
using UnityEngine;

namespace MM.Entities
{
	public static class EntityDataEnums
	{
		public enum Affiliation
		{
			Friendly,
			Hostile
		}
	}

	public class EntityDataSheet : ScriptableObject
	{
		[SerializeField] private EntityDataEnums.Affiliation m_eAffiliation;

		public EntityDataEnums.Affiliation eAffiliation => m_eAffiliation;
	}

	public class EntityDestroyData
	{
		public enum DestroyReason
		{
			Died,
			RoomReset
		}

		public DestroyReason m_eDestroyReason;

		public EntityDestroyData(DestroyReason _eDestroyReason)
		{
			m_eDestroyReason = _eDestroyReason;
		}
	}

	public abstract class EntityEvent : GameEvent
	{
		public Entity m_entitySender;

		protected EntityEvent(Entity _entitySender)
		{
			m_entitySender = _entitySender;
		}
	}

	public class EntitySpawnedEvent : EntityEvent
	{
		public EntitySpawnedEvent(Entity _entitySender)
			: base(_entitySender) { }
	}

	public class EntityDestroyedEvent : EntityEvent
	{
		public EntityDestroyData m_destroyData;

		public EntityDestroyedEvent(Entity _entitySender, EntityDestroyData _destroyData)
			: base(_entitySender)
		{
			m_destroyData = _destroyData;
		}
	}

	/// <summary>
	/// Raises EntitySpawnedEvent when it spawns and EntityDestroyedEvent when it is destroyed.
	/// </summary>
	public class Entity : MonoBehaviour, IMapMarker
	{
		[SerializeField] private EntityDataSheet m_dataSheet;
		[SerializeField] private MapMarkerType m_eMapMarkerType = MapMarkerType.Entity;
		[SerializeField] private int m_iMaxHealth = 100;
		[SerializeField] private int m_iHealth = 100;

		public EntityDataSheet DataSheetInstance => m_dataSheet;
		public GameObject goOwner => gameObject;
		public MapMarkerType eMapMarkerType => m_eMapMarkerType;
		public int iHealth => m_iHealth;
		public bool bIsInGodMode { get; private set; }
		public bool bIsDead { get; private set; }

		private void Awake()
		{
			UnityEventManager<EntityEvent>.Instance?.Raise(new EntitySpawnedEvent(this));
		}

		/// <summary>
		/// An entity in god mode is only destroyed when _bIgnoreGodMode is set.
		/// </summary>
		public void DestroyEntity(EntityDestroyData _destroyData, bool _bIgnoreGodMode)
		{
			if (bIsDead || (bIsInGodMode && !_bIgnoreGodMode))
			{
				return;
			}

			bIsDead = true;
			UnityEventManager<EntityEvent>.Instance?.Raise(new EntityDestroyedEvent(this, _destroyData));
			Destroy(gameObject);
		}

		public void RestoreEntity(int _iHealth, bool _bCapAtMaxHealth)
		{
			m_iHealth += _iHealth;
			if (_bCapAtMaxHealth)
			{
				m_iHealth = Math.Min(m_iHealth, m_iMaxHealth);
			}
		}

		public void EnableGodMode(bool _bEnable) => bIsInGodMode = _bEnable;
	}
}

namespace MM.Entities.PossessionSystem
{
	/// <summary>
	/// Holds one controller per player in the game, by player index.
	/// </summary>
	public class EntityPossessionManager : MonoBehaviourSingleton<EntityPossessionManager>
	{
		[SerializeField] private List<PlayerEntityController> m_liPlayerControllers = new();

		public PlayerEntityController GetPlayerController(int _iPlayerIndex) =>
			_iPlayerIndex < m_liPlayerControllers.Count ? m_liPlayerControllers[_iPlayerIndex] : null;
	}

	/// <summary>
	/// A player's controller; the player controls the entity it possesses.
	/// </summary>
	public class PlayerEntityController : MonoBehaviour
	{
		[SerializeField] private Entity m_possessedEntity;

		public Entity CurrentPossessedEntity => m_possessedEntity;
		public Entity CurrentControlledEntity => m_possessedEntity;
	}

	public class PlayerSpellHandler : MonoBehaviour
	{
		public static bool s_bForceDrawWand;
	}
}

namespace MM.Entities.DataConditions
{
	public interface IEntityDataCondition : IGenericDataCondition<Entity> { }

	[Serializable]
	public class EntityDataConditionList : GenericDataConditionList<IEntityDataCondition, Entity>
	{
		public EntityDataConditionList(bool _bAllConditionsRequired)
			: base(_bAllConditionsRequired) { }
	}

	/// <summary>
	/// Met when the entity has died, heard through EntityDestroyedEvent.
	/// </summary>
	[Serializable]
	public class EntityDiedCondition : GenericDataConditionBase<Entity, VoidComparer, bool>, IEntityDataCondition
	{
		protected override bool bGetConditionMetStateInternal(Entity _checkTarget, Entity _checkSource = null) => _checkTarget.bIsDead;

		protected override void StartEventListener()
		{
			UnityEventManager<EntityEvent>.Instance.AddListener<EntityDestroyedEvent>(OnEntityDestroyed);
		}

		private void OnEntityDestroyed(EntityDestroyedEvent _event) => UpdateEventBasedConditionMetState();

		protected override void StopEventListener()
		{
			UnityEventManager<EntityEvent>.Instance?.RemoveListener<EntityDestroyedEvent>(OnEntityDestroyed);
		}
	}
}
