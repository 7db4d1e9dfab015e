/*
 * Completes when a player enters a dungeon room of the exit type, and fails when the configured
 * failure conditions are met for a tracked player. At start it takes the entity possessed by
 * player controller 0 and, if controller 1 exists, that entity too. It then subscribes to
 * room-changed events and registers the failure callback for each tracked entity. Completion or
 * failure invokes the matching callback and then Dispose, which unsubscribes from room changes and
 * disposes the condition list.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using MM.DataConditions;
using MM.Entities;
using MM.Entities.DataConditions;
using MM.Entities.PossessionSystem;
using MM.TaskSystem;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.Tasks
{
    [CreateAssetMenu(fileName = "DungeonTask_ReachExitTask", menuName = "Tasks/DungeonTasks/ReachExitTask")]
    public class ReachExitTask_SO : DungeonTaskBase_SO
    {
        [SerializeField]
        private EntityDataConditionList         m_failureCondition = new EntityDataConditionList(true);
        
        /// <summary>
        /// Captured once in StartInternal; failure conditions stay bound to these entities.
        /// </summary>
        private Entity                          m_playerOneEntity;
        private Entity                          m_playerTwoEntity;

        protected override void StartInternal()
        {
            var playerController = EntityPossessionManager.Instance.GetPlayerController(0);
            m_playerOneEntity = playerController.CurrentPossessedEntity;

            playerController = EntityPossessionManager.Instance.GetPlayerController(1);
            if (playerController != null)
            {
                m_playerTwoEntity = playerController.CurrentPossessedEntity;
            }
            UnityEventManager<DungeonEvent>.Instance.AddListener<DungeonRoomChangedEvent>(OnDungeonRoomChanged);
            // With no failure conditions, OnTaskFailed is never raised and the task can only
            // complete.
            if (m_failureCondition.bHasConditions)
            {
                m_failureCondition.bInitializeConditionsEventBased(m_playerOneEntity, OnFailureConditionChanged);
                if (m_playerTwoEntity != null)
                {
                    m_failureCondition.bInitializeConditionsEventBased(m_playerTwoEntity, OnFailureConditionChanged);
                }
            }
        }

        private void OnFailureConditionChanged(GenericDataConditionList<IEntityDataCondition, Entity> _conditionList, bool _bConditionsMet)
        {
            // Only a report that the conditions are met fails the task; a report that they are
            // unmet leaves it running.
            if (_bConditionsMet)
            {
                OnTaskFailed?.Invoke(this);
                Dispose();
            }
        }
        
        private void OnDungeonRoomChanged(DungeonRoomChangedEvent _event)
        {
            if (_event.m_enteredRoom.eDungeonRoomType == DungeonRoom.DungeonRoomType.Exit)
            {
                // Each exit entry adds one, so a required amount of 2 would need two separate exit
                // entries.
                m_iCurrentAmount++;
                OnTaskUpdated?.Invoke(this);
                if (bIsCompleted())
                {
                    OnTaskCompleted?.Invoke(this);
                    Dispose();
                }
            }
        }

        public override void Dispose()
        {
            UnityEventManager<DungeonEvent>.Instance.RemoveListener<DungeonRoomChangedEvent>(OnDungeonRoomChanged);
            m_failureCondition.Dispose();
        }
    }
}
