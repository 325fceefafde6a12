/*
 * Music built from an asset; Player is the track player it is currently on, which the mixer
 * reuses.
 */
using UnityEngine;
using Obbera.TelbeDex.Services.Audio.Bgm.Internal;
using Obbera.TelbeDex.Utils.Extensions;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
	public abstract class BackgroundMusic
	{
		public BGMTrackPlayer Player { get; protected set; }
		
		public abstract void PlayOn(BGMTrackPlayer player);
	}
}
