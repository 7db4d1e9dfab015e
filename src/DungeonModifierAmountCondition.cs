/*
 * Checks whether the number of active dungeon modifiers equals the configured value, with the
 * comparer deciding whether a match or a mismatch counts as met. The check is re-evaluated
 * whenever the difficulty handler reports a change in active modifiers, between StartEventListener
 * and StopEventListener.
 */
namespace ELLEDEX.DungeonSystem
{
    using MM.DataConditions.GenericDataConditionComparers;
    using MM.PlayerProgression.Conditions;

    public class DungeonModifierAmountCondition : ProgressionMilestoneDataConditionBase<IsComparer, int>
    {
        protected override bool bGetConditionMetStateInternal(PlayerProgressionConditionMockClass _checkTarget,
                                                              PlayerProgressionConditionMockClass _checkSource = null)
        {
            // The equality result is compared against whether the comparer is _Is. For example,
            // with a compare value of 3 and 3 active modifiers, _Is gives true == true, so the
            // condition is met. Any other comparer gives true == false, so it is not met. With 2
            // active modifiers, that other comparer gives false == false, so it is met.
            return (DungeonDifficultyHandler.iModifiersActive == m_eTCompareValue) == (m_eTComparer == IsComparer._Is);
        }

        protected override void StartEventListener()
        {
            DungeonDifficultyHandler.OnActiveDungeonModifiersChanged += OnActiveDungeonModifiersChanged;
        }

        private void OnActiveDungeonModifiersChanged(int _iActiveModifiers)
        {
            UpdateEventBasedConditionMetState();
        }

        protected override void StopEventListener()
        {
            DungeonDifficultyHandler.OnActiveDungeonModifiersChanged -= OnActiveDungeonModifiersChanged;
        }
    }
}
