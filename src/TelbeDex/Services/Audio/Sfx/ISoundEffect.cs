namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	/// <summary>
	/// What AudioService plays by id: it asks CanPlay, then hands a pooled player to PlayOn.
	/// </summary>
	public interface ISoundEffect
	{
		bool CanPlay { get; }

		void PlayOn(SoundEffectPlayer player);
	}
}
