/*
 * Counts picked-up drops of the configured types toward a task goal, listening for drop pickup
 * events once the task starts. A matching pickup adds one, or the pickup's resource value when
 * dynamic amounts are on. Artifacts can be limited to one count per distinct artifact, tracked by
 * GUID. After each pickup event the task checks for completion, raises its completed callback and
 * disposes itself, which unsubscribes the listener and drops the artifact set.
 */
using System.Collections.Generic;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using MM.DropFramework;
using MM.TaskSystem;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.Tasks
{
    [CreateAssetMenu(fileName = "Misc_DropPickUpTask", menuName = "Tasks/Misc/DropPickUp")]
    public class DropPickupTask_SO : DungeonTaskBase_SO
    {
        /// <summary>
        /// Drop types that advance the task; a pickup whose type is absent here adds nothing.
        /// </summary>
        [SerializeField]
        private DropEntry.DropType[]    m_arDropTypeToUpdateTask;
        [SerializeField]
        [Tooltip("If true, adjust the update amount according to the amount of the pick up. If false, update amount of 1 is used.")]
        private bool                    m_bDynamicUpdateAmount;
        [SerializeField]
        private bool                    m_bOnlyTrackUniquePickedUpArtifacts;

        /// <summary>
        /// GUIDs of artifacts already counted; created on first use and set to null in Dispose, so
        /// counting starts over if it is needed again.
        /// </summary>
        private HashSet<string>         m_hashUniqueArtifacts;
        
        private bool                    bContainsArtifactDropType
        {
            get
            {
                    if (m_arDropTypeToUpdateTask == null)
                    {
                        return false;
                    }
                    for (int i = 0; i < m_arDropTypeToUpdateTask.Length; i++)
                    {
                        if (m_arDropTypeToUpdateTask[i] == DropEntry.DropType.Artifact)
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }
        protected override void StartInternal()
        {
            UnityEventManager<DropEvent>.Instance.AddListener<DropPickUpEvent>(OnDropPickedUp);
        }
        public override void Dispose()
        {
            base.Dispose();
            UnityEventManager<DropEvent>.Instance?.RemoveListener<DropPickUpEvent>(OnDropPickedUp);
            m_hashUniqueArtifacts = null;
        }

        private void OnDropPickedUp(DropPickUpEvent _event)
        {
            for (int i = 0; i < m_arDropTypeToUpdateTask.Length; i++)
            {
                if (_event.m_eDropType == m_arDropTypeToUpdateTask[i])
                {
                    if (bUpdateTask(_event))
                    {
                        // With dynamic amounts, a pickup worth 5 adds 5; otherwise it adds 1.
                        m_iCurrentAmount += m_bDynamicUpdateAmount ? _event.m_iResourceValue : 1;
                        OnTaskUpdated?.Invoke(this);
                    }
                }
            }
            // Runs after every pickup event, whether or not the drop matched.
            if (bIsCompleted())
            {
                OnTaskCompleted?.Invoke(this);
                Dispose();
            }
        }

        private bool bUpdateTask(DropPickUpEvent _event)
        {
            if (_event.m_eDropType == DropEntry.DropType.Artifact)
            {
                // Non-artifact drops always count; an artifact counts unless unique tracking is on
                // and its GUID was already seen.
                return m_bOnlyTrackUniquePickedUpArtifacts == false || bAddUniqueArtifact(_event);
            }
            return true;
        }

        private bool bAddUniqueArtifact(DropPickUpEvent _event)
        {
            if (m_hashUniqueArtifacts == null)
            {
                m_hashUniqueArtifacts = new HashSet<string>();
            }
            var artifactDrop = _event.m_dropObject.DropBase as ArtifactDrop;
            // HashSet.Add returns false for a GUID already present, which rejects a repeat pickup
            // of the same artifact.
            if (m_hashUniqueArtifacts.Add(artifactDrop.SelectedArtifactData.strGuid))
            {
                return true;
            }
            return false;
        }
    }
}
