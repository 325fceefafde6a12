/*
 * Save service whose data holds a high score and a coin balance; each update writes the new value
 * and saves at once. Subclasses supply the read-only view from GetReadonlySaveData, which
 * HyperCasualMetagameService.Prepare reads to set its starting high score and currency.
 */
using Obbera.TelbeDex.Services.Persistence;
using Obbera.TelbeDex.Services.Save;
using Obbera.TelbeDex.Utils.Extensions;
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Hypercasual.Services.Save
{
	public abstract class BasicHyperCasualSaveService<TSave, TSaveReadonly> : SimpleGameSaveService<TSave>
		, IHyperCasualSaveManager<TSaveReadonly>
		where TSave : HyperCasualSaveSerializableData
		where TSaveReadonly : IHyperCasualSaveInformation
	{
		public abstract TSaveReadonly GetReadonlySaveData();

		public new void Prepare(PersistenceService persistenceService)
		{
			base.Prepare(persistenceService);
		}

		protected override void OnSpawned()
		{
			base.OnSpawned();
		}

		public void OnNewHighScore(int HighScore)
		{
			data.HighScore = HighScore;
			Save();
		}

		public void OnCoinsUpdated(int CoinsBalance)
		{
			data.Coins = CoinsBalance;
			Save();
		}
	}

	/// <summary>
	/// Serializable payload holding the saved high score and coin balance.
	/// </summary>
	[Serializable]
	public class HyperCasualSaveSerializableData
	{
		public int HighScore;
		public int Coins;
	}
}
