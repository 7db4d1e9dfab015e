/*
 * Keeps a static reference to the latest awakened instance; a newer one destroys the previous
 * instance's whole GameObject before taking its place.
 */
using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
    public class DungeonManager : MonoBehaviour
    {
        #region Fields
        public static DungeonManager Instance;
        #endregion

        #region UnityMethods
        void Awake()
        {
            if (Instance != null)
                Destroy(Instance.gameObject);

            Instance = this;
        }
        #endregion
    }
}
