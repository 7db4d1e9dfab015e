/*
 * Tracks three dungeon difficulty modifiers. Each modifier's on/off state is stored in save data
 * as an unlocked progression milestone and mirrored into shared bool variable assets. OrderedAwake
 * registers the instance and copies the saved milestone states into the variables. Later changes
 * go through SetModifierEnabled, which writes save data first, then the matching variable, the
 * combined flag and the active count. A separate story-progress check decides whether a modifier
 * may be offered at all, and bAllUnlockedModifiersActive and EnableAllUnlockedModifiers use it.
 * Listeners subscribe to a static event that receives the new active count whenever it changes.
 */
using LB_Utility.Singletons;
using LB_Utility.Unity;
using LB_Utility.Unity.ScriptableObjectVariables;
using MM.Audio;
using MM.GameConstants;
using MM.PlayerProgression;
using MM.World.Story;
using UnityEngine;

namespace ELLEDEX.DungeonSystem 
{
    public class DungeonDifficultyHandler : MonoBehaviour, IOrderedInitializable
    {
        /// <summary>
        /// These milestones act as the saved storage for each modifier: an unlocked milestone means
        /// the modifier is on.
        /// </summary>
        [SerializeField]
        ProgressionMilestoneBase_SO m_varietyModifierMilestone = null;
        [SerializeField]
        ProgressionMilestoneBase_SO m_volumeModifierMilestone = null;
        [SerializeField]
        ProgressionMilestoneBase_SO m_bossModifierMilestone = null;
        [SerializeField]
        BoolVariable_SO m_varietyModifierActive = null;
        [SerializeField]
        BoolVariable_SO m_volumeModifierActive = null;
        [SerializeField]
        BoolVariable_SO m_championModifierActive = null;
        /// <summary>
        /// Mirrors bAllModifiersActive and is rewritten after every state change, so readers of
        /// this asset see the combined flag.
        /// </summary>
        [SerializeField]
        BoolVariable_SO m_allModifiersActive = null;

        public bool bVarietyModifierActive => m_varietyModifierActive.RuntimeValue;
        public bool bVolumeModifierActive => m_volumeModifierActive.RuntimeValue;
        public bool bChampionModifierActive => m_championModifierActive.RuntimeValue;
        public bool bAllModifiersActive => bVarietyModifierActive && bVolumeModifierActive && bChampionModifierActive;
        public bool bAnyModifierActive => bVarietyModifierActive || bVolumeModifierActive || bChampionModifierActive;

        /// <summary>
        /// Static, so the count outlives this component; a later instance compares against the
        /// previous value when it initializes.
        /// </summary>
        public static int iModifiersActive { get; private set; }
        public static DungeonDifficultyHandler Instance { get; private set; }

        public static event ActiveDungeonModifierAmountChangedEvent OnActiveDungeonModifiersChanged;
        public delegate void ActiveDungeonModifierAmountChangedEvent(int _iActiveModifiers);

        #region Init
        /// <summary>
        /// Removes every subscriber of the static event; DungeonEventManager calls this when it is
        /// destroyed.
        /// </summary>
        public static void ClearStatics() => OnActiveDungeonModifiersChanged = null;
        void OnDestroy() => Instance = null;

        public void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            // Set before initialization, so listeners reached through the change event can already
            // use Instance.
            Instance = this;

            InitializeModifierStates();

            _finishedCallback?.Invoke();
        }

        public void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback)
        {
            _finishedCallback?.Invoke();
        }
        #endregion Init

        #region Modifiers
        /// <summary>
        /// Reads the saved milestones rather than the variables' current values, so on load the
        /// variables follow save data.
        /// </summary>
        void InitializeModifierStates()
        {
            m_varietyModifierActive.RuntimeValue = ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_varietyModifierMilestone);
            m_volumeModifierActive.RuntimeValue = ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_volumeModifierMilestone);
            m_championModifierActive.RuntimeValue = ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_bossModifierMilestone);

            m_allModifiersActive.RuntimeValue = bAllModifiersActive;

            UpdateActiveModifierAmount();
        }

        /// <summary>
        /// Recounts from scratch and fires the event only when the total differs. For example, with
        /// Variety on and Volume then enabled, the old count is 1, the new count is 2, and
        /// listeners receive 2. If nothing is on at first load, the count stays 0 and no event
        /// fires.
        /// </summary>
        void UpdateActiveModifierAmount()
        {
            int iOldActive = iModifiersActive;

            iModifiersActive = 0;
            if (bVarietyModifierActive)
                iModifiersActive++;
            if (bVolumeModifierActive)
                iModifiersActive++;
            if (bChampionModifierActive)
                iModifiersActive++;

            if (iOldActive != iModifiersActive)
                OnActiveDungeonModifiersChanged?.Invoke(iModifiersActive);
        }

        /// <summary>
        /// Flips a modifier based on its saved milestone state, not on the variable, then plays the
        /// enable or disable sound and returns the new state. An unassigned milestone returns false
        /// with nothing changed; a modifier value outside the three handled ones throws from
        /// GetModifierMilestone.
        /// </summary>
        public bool bToggleModifier(DungeonModifier _eModifier)
        {
            ProgressionMilestoneBase_SO modifierMilestoneSO = GetModifierMilestone(_eModifier);
            if (modifierMilestoneSO == null)
                return false;

            bool bMilestoneCurrentlyUnlocked = ProgressionSaveData.bIsProgressionMilestoneUnlocked(modifierMilestoneSO);
            bool bNewEnabledState = !bMilestoneCurrentlyUnlocked;

            SetModifierEnabled(_eModifier, modifierMilestoneSO, bNewEnabledState);

            FXConstants constants = MonoBehaviourSingleton<MM.GameConstants.GameConstants>.Instance.FXConstants;

            AudioClipData modifierChangedSfx = bNewEnabledState ? constants.EnableDungeonModifierSfx : constants.DisableDungeonModifierSfx;
            MonoBehaviourSingleton<GameplaySFXHelper>.Instance.PlayOneShot(modifierChangedSfx, null, null);

            return bNewEnabledState;
        }

        public void SetModifierEnabled(DungeonModifier _eModifier, bool _bEnabled)
        {
            // Looks up the milestone on the caller's behalf, so unhandled modifier values throw
            // here.
            SetModifierEnabled(_eModifier, GetModifierMilestone(_eModifier), _bEnabled);
        }

        /// <summary>
        /// Updates save data, the matching variable, the combined flag and the count in that order,
        /// so the event reports the new total.
        /// </summary>
        public void SetModifierEnabled(DungeonModifier _eModifier, ProgressionMilestoneBase_SO _milestoneSO, bool _bEnabled)
        {
            // Enabling persists by unlocking the milestone; disabling removes it, so the off state
            // is saved too.
            if (_bEnabled)
            {
                ProgressionSaveData.bUnlockProgressionMilestone(_milestoneSO);
            }
            else
            {
                ProgressionSaveData.bRemoveProgressionMilestone(_milestoneSO);
            }

            switch (_eModifier)
            {
                case DungeonModifier.Variety:
                    m_varietyModifierActive.RuntimeValue = _bEnabled;
                    break;
                case DungeonModifier.Volume:
                    m_volumeModifierActive.RuntimeValue = _bEnabled;
                    break;
                case DungeonModifier.Boss:
                    m_championModifierActive.RuntimeValue = _bEnabled;
                    break;
            }

            // Recomputed after the switch so the combined flag includes the value just written.
            m_allModifiersActive.RuntimeValue = bAllModifiersActive;
            UpdateActiveModifierAmount();
        }

        /// <summary>
        /// Throws NotImplementedException for any value other than the three handled ones.
        /// </summary>
        ProgressionMilestoneBase_SO GetModifierMilestone(DungeonModifier _eModifier)
        {
            switch (_eModifier)
            {
                case DungeonModifier.Variety:
                    return m_varietyModifierMilestone;
                case DungeonModifier.Volume:
                    return m_volumeModifierMilestone;
                case DungeonModifier.Boss:
                    return m_bossModifierMilestone;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Story gate, separate from whether the modifier is on. Each modifier needs a later story
        /// state, compared by enum order, so the check relies on StoryState values being declared
        /// in story order. Unhandled values return false instead of throwing.
        /// </summary>
        public bool bIsModifierUnlocked(DungeonModifier _eModifier)
        {
            switch (_eModifier)
            {
                case DungeonModifier.Variety:
                    return StoryStateHandler.ActiveStoryState.eStoryState >= StoryState.FinishedFirstDungeonPlayingAsLili;
                case DungeonModifier.Volume:
                    return StoryStateHandler.ActiveStoryState.eStoryState >= StoryState.FinishedSecondDungeonsPlayingAsLili;
                case DungeonModifier.Boss:
                    return StoryStateHandler.ActiveStoryState.eStoryState >= StoryState.FinishedThirdDungeonsPlayingAsLili;
            }

            return false;
        }

        /// <summary>
        /// Ignores modifiers the story has not unlocked yet: with only Variety unlocked and on,
        /// this returns true even though bAllModifiersActive is false.
        /// </summary>
        public bool bAllUnlockedModifiersActive() 
        {
            if (bIsModifierUnlocked(DungeonModifier.Variety) && !bVarietyModifierActive)
                return false;

            if (bIsModifierUnlocked(DungeonModifier.Volume) && !bVolumeModifierActive)
                return false;

            if (bIsModifierUnlocked(DungeonModifier.Boss) && !bChampionModifierActive)
                return false;

            return true;
        }

        /// <summary>
        /// Skips modifiers already on, so the save data and change event are only touched for real
        /// changes.
        /// </summary>
        public void EnableAllUnlockedModifiers()
        {
            // Each modifier enabled here raises the change event separately, so turning on two
            // from an empty start notifies listeners twice, with counts 1 then 2.
            if (bIsModifierUnlocked(DungeonModifier.Variety) && !bVarietyModifierActive)
                SetModifierEnabled(DungeonModifier.Variety, true);

            if (bIsModifierUnlocked(DungeonModifier.Volume) && !bVolumeModifierActive)
                SetModifierEnabled(DungeonModifier.Volume, true);

            if (bIsModifierUnlocked(DungeonModifier.Boss) && !bChampionModifierActive)
                SetModifierEnabled(DungeonModifier.Boss, true);
        }
        #endregion Modifiers
    }
}
