/*
 * Loads every sound effect and music entry from SfxDB and BgmDB into string-keyed dictionaries
 * during Prepare, then plays them by id: a sound effect gets a SoundEffectPlayer from a pool, and
 * music is handed to the BackgroundMusicMixer. Prepare must be called before any trigger, since
 * the dictionaries and the pool are built there. Sound effects may subscribe to EventService
 * events through SubscribeToEvent while they are being built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Obbera.TelbeDex.Utils.Extensions;
using Obbera.TelbeDex.Services.Audio.Bgm;
using Obbera.TelbeDex.Services.Audio.Sfx;
using Obbera.TelbeDex.Pooling;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Events;

namespace Obbera.TelbeDex.Services.Audio
{
    /// <summary>
    /// An all-in-one audio manager with support for Sfx and Bgm playback.
    /// For BGM, just pass-through to Bgm Mixer.
    /// For SFX, convert whatever was passed in into ISoundEffect and do that.
    /// </summary>

    public class AudioService : Service
	{
		[Header("BGM")]
		[SerializeField]
		private BgmDB bgmDB;

		[SerializeField]
		private BackgroundMusicMixer bgmMixer;

		[Header("Sfx")]
		[SerializeField]
		private SfxDB sfxDB;

		[SerializeField]
		private Transform sfxOrigin;

		[SerializeField]
		private SoundEffectPlayer soundEffectPlayerPrefab;

		[SerializeField]
		private int sfxPoolStartingSize = 10;

		private Dictionary<string, ISoundEffect> sfxDict;

		private Dictionary<string, BackgroundMusic> bgmDict;

		private ObjectPool<SoundEffectPlayer> pool;
		
		private EventService eventService;

		private bool prepared;

		protected override void OnSpawned()
		{

		}

		public void Prepare(EventService eventService)
		{
			// Set before LoadAssets because building a looped sound effect calls SubscribeToEvent
			// from its constructor, and that call uses eventService.
			this.eventService = eventService;

			LoadAssets();
			BuildPool();

			prepared = true;
		}

		public override void Verify()
		{
		}
		
		/// <summary>
		/// Each asset is built into one effect or music object that is shared by all later plays; a
		/// key repeated in either DB makes ToDictionary throw.
		/// </summary>
		private void LoadAssets()
		{
			sfxDict = sfxDB.AllEntries.ToDictionary(
				sfx => sfx.key,
				sfx => sfx.result.BuildSoundEffect(this)
			);

			bgmDict = bgmDB.AllEntries.ToDictionary(
				bgm => bgm.key,
				bgm => bgm.result.BuildBgm()
			);
		}

		private void BuildPool()
		{
			pool = new ObjectPool<SoundEffectPlayer>(soundEffectPlayerPrefab, sfxPoolStartingSize, sfxOrigin);
		}

		/// <summary>
		/// Returns false without touching the pool when the effect reports it cannot play; an id
		/// not in SfxDB throws KeyNotFoundException.
		/// </summary>
		public bool SoundEffectTriggered(string id)
		{
			var sfx = sfxDict[id];
			if(sfx.CanPlay)
			{
                var player = pool.Spawn();
				sfx.PlayOn(player);
				return true;
			}

			return false;
		}

		/// <summary>
		/// An unknown id throws KeyNotFoundException; the mixer decides whether to fade tracks or
		/// keep the current one.
		/// </summary>
		public void BackgroundMusicRequested(string id)
		{
			var bgm = bgmDict[id];
			bgmMixer.TransitionTo(bgm);
		}
		
		public void SubscribeToEvent(string eventID, IEventTrigger listener)
		{
			eventService.AddListener(eventID, listener);
		}
    }
}
