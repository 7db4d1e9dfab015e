/*
 * Defines the payload types sent through the dungeon event manager. Each records the GameObject
 * that raised it, and subclasses add the room, floor or boss details listeners need.
 */
using UnityEngine;

using LB_Utility.Unity.EventManager;

using MM.Entities;

namespace ELLEDEX.DungeonSystem
{
	/// <summary>
	/// Class for all Dungeon Events
	/// </summary>
	public abstract class DungeonEvent : GameEvent
	{
		public GameObject m_goInvoker;

		public DungeonEvent(GameObject _goInvoker)
		{
			m_goInvoker = _goInvoker;
		}
	}

    /// <summary>
    /// The start, finish, entities-changed and rescue events carry only the invoker, so the event
    /// type itself is the message.
    /// </summary>
    public class DungeonStartedEvent : DungeonEvent
    {
        public DungeonStartedEvent(GameObject _goInvoker) 
            : base(_goInvoker) { }
    }

    public class DungeonFinishedEvent : DungeonEvent
    {
        public DungeonFinishedEvent(GameObject _goInvoker) 
            : base(_goInvoker) { }
    }

    public class DungeonRoomEntitiesChangedEvent : DungeonEvent
    {
        public DungeonRoomEntitiesChangedEvent(GameObject _goInvoker)
            : base(_goInvoker) { }
    }

    public class DungeonRoomChangedEvent : DungeonEvent
    {
        public DungeonRoom m_exitedRoom;
        public DungeonRoom m_enteredRoom;

        /// <summary>
        /// Records both sides of a room transition, so listeners get the exited and entered rooms
        /// in one event.
        /// </summary>
        public DungeonRoomChangedEvent(GameObject _goInvoker, DungeonRoom _exitedRoom, DungeonRoom _enteredRoom)
            : base(_goInvoker) 
        {
            m_exitedRoom = _exitedRoom;
            m_enteredRoom = _enteredRoom;
        }
    }

    public class DungeonFloorEnteredEvent : DungeonEvent
    {
        public string m_strEnteredFloor;
        public bool   m_bSuccessiveFloor;
        public bool   m_bShowFloorEnteredPopup;

        /// <summary>
        /// Unlike the other events, the invoker comes last in the parameter list, so positional
        /// calls must put the floor name first.
        /// </summary>
        public DungeonFloorEnteredEvent(string _strEnteredFloor, bool _bSuccessiveFloor, bool _bShowPopup, GameObject _goInvoker) 
            : base(_goInvoker) 
        {
            m_strEnteredFloor = _strEnteredFloor;
            m_bSuccessiveFloor = _bSuccessiveFloor;
            m_bShowFloorEnteredPopup = _bShowPopup;
        }
    }

    public class DungeonFloorBossPickedEvent : DungeonEvent
    {
        public EntityDataSheet m_bossDataSheet;

        /// <summary>
        /// Carries the chosen boss as a data sheet, the only event here with entity data.
        /// </summary>
        public DungeonFloorBossPickedEvent(GameObject _goInvoker, EntityDataSheet _dataSheet) 
            : base(_goInvoker) 
        {
            m_bossDataSheet = _dataSheet;
        }
    }

    public class LostSchoolmateRescuedEvent : DungeonEvent
    {
        public LostSchoolmateRescuedEvent(GameObject _goInvoker)
            : base(_goInvoker) { }
    }


}
