/*
 * Counts completed encounters that satisfy a configured condition list, listening for
 * encounter-completed events once the task starts. After each event it checks whether the goal is
 * reached; if so, it raises the completed callback and disposes, which removes the listener.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using MM.Encounter;
using MM.Encounter.DataConditions;
using MM.TaskSystem;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.Tasks
{
    [CreateAssetMenu(fileName = "DungeonTask_EncounterTask", menuName = "Tasks/DungeonTasks/EncounterTask")]
    public class EncounterCompletedTask_SO : DungeonTaskBase_SO
    {
        [SerializeField]
        protected EncounterDataConditionList        m_completionCondition = new EncounterDataConditionList();

        protected override void StartInternal()
        {
            UnityEventManager<EncounterEvent>.Instance.AddListener<EncounterCompletedEvent>(OnEncounterCompleted);
        }

        private void OnEncounterCompleted(EncounterCompletedEvent _event)
        {
            // The completed encounter is passed as both arguments of the condition check, and a
            // true result adds one to the count.
            if (m_completionCondition.bUpdateConditionStates(_event.m_encounter, _event.m_encounter))
            {
                m_iCurrentAmount++;
                OnTaskUpdated?.Invoke(this);
            }

            // Runs after every encounter event, including events that did not meet the condition.
            if (bIsCompleted())
            {
                OnTaskCompleted?.Invoke(this);
                Dispose();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            UnityEventManager<EncounterEvent>.Instance?.RemoveListener<EncounterCompletedEvent>(OnEncounterCompleted);
        }
    }
}
