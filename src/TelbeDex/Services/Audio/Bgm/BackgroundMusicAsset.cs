/*
 * Asset stored in BgmDB; AudioService calls BuildBgm once per entry during Prepare.
 */
using UnityEngine;
using Obbera.TelbeDex.Services.Audio.Bgm.Internal;
using Obbera.TelbeDex.Utils.Extensions;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
	public abstract class BackgroundMusicAsset : ScriptableObject
	{
		public abstract BackgroundMusic BuildBgm();
	}
}
