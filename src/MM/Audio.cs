using System;
using LB_Utility.Singletons;
using MM.Audio;
using MM.World;
using UnityEngine;

namespace MM.Audio
{
	public class AudioClipData : ScriptableObject
	{
		[SerializeField] private AudioClip m_audioClip;

		public AudioClip AudioClip => m_audioClip;
	}

	public class GameplaySFXHelper : MonoBehaviourSingleton<GameplaySFXHelper>
	{
		[SerializeField] private AudioSource m_audioSource;

		/// <summary>
		/// Plays the clip through the given source, else through this helper's own.
		/// </summary>
		public void PlayOneShot(AudioClipData _clipData, AudioSource _audioSource = null, float? _fVolumeScale = null)
		{
			if (_clipData == null)
			{
				return;
			}

			(_audioSource ?? m_audioSource).PlayOneShot(_clipData.AudioClip, _fVolumeScale ?? 1f);
		}
	}
}

namespace MM.GameConstants
{
	[Serializable]
	public class FXConstants
	{
		[SerializeField] private AudioClipData m_enableDungeonModifierSfx;
		[SerializeField] private AudioClipData m_disableDungeonModifierSfx;

		public AudioClipData EnableDungeonModifierSfx => m_enableDungeonModifierSfx;
		public AudioClipData DisableDungeonModifierSfx => m_disableDungeonModifierSfx;
	}

	public class GameConstants : MonoBehaviourSingleton<GameConstants>
	{
		[SerializeField] private FXConstants m_fxConstants = new();

		public FXConstants FXConstants => m_fxConstants;
	}

	/// <summary>
	/// Raised by map-marker objects when they are initialised or their marker changes.
	/// </summary>
	public static class MapMarkerConstants
	{
		public static Action<IMapMarker, bool> s_MapMarkerObjectInitialized;
		public static Action<IMapMarker> s_MapMarkerObjectUpdated;
	}
}
