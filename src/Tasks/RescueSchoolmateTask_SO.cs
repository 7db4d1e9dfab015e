/*
 * Counts rescued lost schoolmates, adding one for each rescue event received after the task
 * starts. When the goal is reached, it raises the completed callback and disposes, which removes
 * the listener.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using MM.TaskSystem;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.Tasks
{
    [CreateAssetMenu(fileName = "DungeonTask_RescueLostSchoolmateTask", menuName = "Tasks/DungeonTasks/RescueLostSchoolmate")]
    public class RescueSchoolmateTask_SO : DungeonTaskBase_SO
    {
        protected override void StartInternal()
        {
            UnityEventManager<DungeonEvent>.Instance.AddListener<LostSchoolmateRescuedEvent>(OnLostSchoolmateRescued);
        }

        public override void Dispose()
        {
            UnityEventManager<DungeonEvent>.Instance?.RemoveListener<LostSchoolmateRescuedEvent>(OnLostSchoolmateRescued);
        }

        private void OnLostSchoolmateRescued(LostSchoolmateRescuedEvent _event)
        {
            m_iCurrentAmount++;
            OnTaskUpdated?.Invoke(this);
            // Completion is checked only after an increment, because nothing else in this task
            // changes the count.
            if (bIsCompleted())
            {
                OnTaskCompleted?.Invoke(this);
                Dispose();
            }
        }
    }
}
