/*
 * Plays the asset's clips in order, one per play. It registers for the asset's reset event so the
 * sequence starts again from the first clip when that event fires.
 */
using System;
using System.Linq;
using Obbera.TelbeDex.Services.Events;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	public class SucessiveSoundEffect : SoundEffect<SucessiveSoundEffectAsset>, IEventTrigger
	{
		private int totalIndex;
		private int audioIndex;

		public SucessiveSoundEffect(SucessiveSoundEffectAsset asset, AudioService service)
			: base(asset, service)
		{
			service.SubscribeToEvent(asset.ResetEvent, this);
		}

		/// <summary>
		/// Returns the clip at the current index and only then advances, so the first play uses
		/// clip 0. An empty ClipList makes the indexer throw.
		/// </summary>
		protected override AudioClip GetNextAudioClip()
		{
			var result = asset.ClipList[audioIndex];
			AdvanceIndex();

			return result;
		}

		private void AdvanceIndex()
		{
			totalIndex++;

			var length = asset.ClipList.Count;

			switch (asset.Loop)
			{
				case SucessiveSoundEffectAsset.LoopMode.Cap:
					// With 3 clips, Cap gives 0, 1, 2, 2, 2…
					audioIndex = Mathf.Min(totalIndex, length - 1);
					break;

				case SucessiveSoundEffectAsset.LoopMode.Loop:
					// With 3 clips, Loop gives 0, 1, 2, 0, 1, 2…
					audioIndex = totalIndex % length;
					break;

				case SucessiveSoundEffectAsset.LoopMode.Yoyo:
					// Yoyo changes direction every length plays. With 3 clips, totalIndex 0–5
					// gives 0, 1, 2, 2, 1, 0, so each end clip plays twice in a row.
					bool goingRight = (totalIndex / length) % 2 == 0;
					if (goingRight)
					{
						audioIndex = totalIndex % length;
					}
					else
					{
						audioIndex = (length - 1) - (totalIndex % length);
					}
					break;

				default:
					throw new NotImplementedException();
			}
		}

		void IEventTrigger.OnTriggered() => Reset();

		private void Reset()
		{
			audioIndex = 0;
			totalIndex = 0;
		}
	}
}
