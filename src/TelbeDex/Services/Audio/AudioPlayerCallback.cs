namespace Obbera.TelbeDex.Services.Audio
{
	/// <summary>
	/// Called by a SoundEffectPlayer once its clip has stopped.
	/// </summary>
	public delegate void AudioPlayerCallback(SoundEffectPlayer player);
}
