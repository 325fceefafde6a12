/*
 * Starts a GameAnalytics session in Start, after moving the scene's GameAnalytics object under
 * this service, and ends the session when destroyed. Match start and completion are reported as
 * progression events named "match", and the completion event carries the match score.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using Obbera.Grids;
using Obbera.IcoBitZip.IngameScene;
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.Analytics
{
    public class AnalyticsService : Service
    {
        protected override void OnSpawned()
        {

        }

        private void Start()
        {
            var ga = FindObjectOfType<GameAnalytics>();
            // FindObjectOfType returns null when no GameAnalytics object exists, so one has to be
            // in the scene before Start.
            ga.transform.parent = transform;

            GameAnalytics.Initialize();
            GameAnalytics.StartSession();
        }

        private void OnDestroy()
        {
            GameAnalytics.EndSession();
        }

        public void OnMatchStart(IcoBitZipMatch match)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "match");
        }

        public void OnMatchOver(IcoBitZipMatch match)
        { 
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "match", match.GetScore());
        }
    }
}
