/*
 * Fires a static event carrying the inspector FX flag once the number of Player-tagged colliders
 * inside the trigger reaches the total player count.
 */
using MM.GameState;

using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
    public class DungeonEndPortal : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        bool m_bPlayTeleportationFx = false;

        int m_iCount = default;
        #endregion

        #region Events
        public static event PortalEnteredEvent OnDungeonEndPortalEntered = null;
        public delegate void PortalEnteredEvent(bool _bPlayTeleportationFx);
        #endregion

        #region UnityMethods
        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
                return;

            m_iCount++;

            // With two players, the first entry gives 1 and nothing happens; the second gives 2
            // and the event fires. Leaving and re-entering fires it again.
            if (m_iCount >= GameStateManager.iTotalPlayerCount)
                InvokeEnteredEvent();
        }

        public void InvokeEnteredEvent() => OnDungeonEndPortalEntered?.Invoke(m_bPlayTeleportationFx);

        private void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player"))
                return;

            m_iCount--;
        }
        #endregion
    }
}
