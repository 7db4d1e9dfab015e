using UnityEngine;

namespace MM.GenericGameEvents
{
	/// <summary>
	/// A game event that an interaction activates.
	/// </summary>
	public abstract class GenericGameEventBase : MonoBehaviour
	{
		public abstract void OnActivation(GameObject _goInteractor, GameObject _goEventOwner = null);
	}
}
