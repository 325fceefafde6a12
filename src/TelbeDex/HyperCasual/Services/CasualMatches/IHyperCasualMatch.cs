namespace Obbera.TelbeDex.HyperCasual.Services.CasualMatches
{
	/// <summary>
	/// One run, started by its parent and reporting back to it through OnCompleted.
	/// </summary>
	public interface IHyperCasualMatch
	{
		void Start(IHyperCasualMatchParent parent);
		int GetScore();
		int GetSoftCurrencyAmount();
		void RegisterBeatHighScore();
	}
}
