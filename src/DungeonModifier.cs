/*
 * Defines three dungeon modifier kinds: Variety, Volume and Boss.
 */
namespace ELLEDEX.DungeonSystem
{
    public enum DungeonModifier
    {
        Variety,
        Volume,
        Boss,
    }
}
