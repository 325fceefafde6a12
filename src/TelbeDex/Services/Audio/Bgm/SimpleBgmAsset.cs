/*
 * BgmDB entry holding one clip; each BuildBgm call wraps this asset in a new SimpleBgm.
 */
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
	[CreateAssetMenu(menuName = "Obbera/Audio/Bgm/Simple")]
	public class SimpleBgmAsset : BackgroundMusicAsset
	{
		public AudioClip Clip;

		public override BackgroundMusic BuildBgm()
		{
			return new SimpleBgm(this);
		}
	}
}
