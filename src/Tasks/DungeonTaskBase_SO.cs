/*
 * Gives dungeon tasks a shared abstract type over TaskBase_SO, adding no members.
 */
using MM.TaskSystem;

namespace ELLEDEX.DungeonSystem.Tasks
{
    public abstract class DungeonTaskBase_SO : TaskBase_SO
    {
        protected DungeonTaskBase_SO() : base()
        { }
    }
}
