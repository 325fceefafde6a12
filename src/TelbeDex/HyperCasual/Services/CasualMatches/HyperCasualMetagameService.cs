using UnityEngine;
using Obbera.TelbeDex.Hypercasual.Services.Save;
using Obbera.TelbeDex.Services;

namespace Obbera.TelbeDex.HyperCasual.Services.CasualMatches
{
	/// <summary>
	/// Holds the high score and currency loaded from save data and runs one match at a time,
	/// updating both when a match reports completion.
	/// </summary>
	public abstract class HyperCasualMetagameService<TSaveInfo, TMatch> : Service, IHyperCasualMatchParent
		where TSaveInfo : IHyperCasualSaveInformation
		where TMatch : IHyperCasualMatch
	{
		public delegate void MatchEvent(TMatch match);
		public delegate void ScoreEvent(int score);
		public delegate void CurrencyEvent(int result, int delta);

		private IHyperCasualSaveManager<TSaveInfo> saveManager;
		
		// This flag is set to true once the service has been initialized from the save data.
		private bool initialized;



		public event MatchEvent			MatchStarted;
		public event MatchEvent			MatchCompleted;
		public event ScoreEvent			HighScoreUpdated;
		public event CurrencyEvent		CurrencyChanged;
		
		// The current match (aka the match in progress).
		// Null if there are no matches in progress.
		public TMatch	CurrentMatch { get; private set; }

		// The most recently completed match.
		// Null if there have been no completed matches this session.
		public TMatch	LastMatch { get; private set; }

		public int		HighScore { get; private set; }
		
		public int Currency { get; private set; }

		protected override void OnSpawned()
		{
		}

		public override void Verify()
		{
		}

		public void Prepare(IHyperCasualSaveManager<TSaveInfo> saveManager)
		{
			this.saveManager = saveManager;
			// Prepare must run before any match completes, otherwise the high score starts at
			// zero.
			InitializeFrom(saveManager.GetReadonlySaveData());
		}

		protected virtual void InitializeFrom(TSaveInfo saveInfo)
		{
			HighScore	=	saveInfo.HighScore;
			Currency	=	saveInfo.Currency;

			initialized	=	true;
		}

		public TMatch StartNewMatch()
		{
			var match = BuildNewMatch();
			// Any match already in progress is simply replaced, and no completion is raised for
			// it.
			CurrentMatch = match;
			CurrentMatch.Start(this);
			MatchStarted?.Invoke(CurrentMatch);
			return match;
		}
		
		/// <summary>
		/// The argument is not used; the current match is taken to be the one that finished.
		/// </summary>
		void IHyperCasualMatchParent.OnCompleted(IHyperCasualMatch match)
		{
			LastMatch = CurrentMatch;

			// Cleared before the events are raised, so handlers see no match in progress and may
			// start a new one.
			CurrentMatch = default;

			RegisterScore(LastMatch.GetScore());

			var currencyAmount = LastMatch.GetSoftCurrencyAmount();
			// Zero or negative amounts grant nothing and raise no currency event.
			if(currencyAmount > 0)
			{
				GainCurrency(currencyAmount);
			}

			// The completed event fires after the score and currency are registered, so handlers of
			// MatchCompleted see the new high score and whether this match beat it.
			OnMatchCompleted();
		}
		
		private void RegisterScore(int score)
		{
			// A score that only ties the high score does not count as a new one.
			if(score > HighScore)
			{
				HighScore = score;
				LastMatch.RegisterBeatHighScore();
				OnNewHighScore(score);
			}
		}

		public void GainCurrency(int delta)
		{
			Currency += delta;
			CurrencyChanged?.Invoke(Currency, delta);
		}

		public void SpendCurrency(int amount)
		{
			// No lower bound is applied; spending more than the balance leaves a negative
			// currency.
			Currency -= amount;
			CurrencyChanged?.Invoke(Currency, -amount);
		}

		// This method is abstract because match results lists may want to access more specific types of matches.
		protected abstract TMatch BuildNewMatch();


		private void OnMatchCompleted()
		{
			MatchCompleted?.Invoke(LastMatch);
		}
		
		private void OnNewHighScore(int score)
		{
			HighScoreUpdated?.Invoke(score);
		}
	}
}
