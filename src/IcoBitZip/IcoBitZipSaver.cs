/*
 * Keeps save data in step with metagame changes. The constructor subscribes to currency and
 * high-score events, and each handler passes the new value to the save service. Call Cleanup to
 * stop this forwarding.
 */
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Save;
using Obbera.TelbeDex.Services;

namespace Obbera.IcoBitZip
{
    public class IcoBitZipSaver
    {
        private IcoBitZipMetagameService metagameService;
        private IcoBitZipSaveService saveService;

        public IcoBitZipSaver(IcoBitZipMetagameService metagameService, IcoBitZipSaveService saveService) 
        {
            this.metagameService = metagameService;
            this.saveService = saveService;
            Init();
        }

        public void Cleanup()
        {
            metagameService.CurrencyChanged -= OnCoinsChanged;
            metagameService.HighScoreUpdated -= OnHighScoreUpdated;
        }

        private void Init()
        {
            metagameService.CurrencyChanged += OnCoinsChanged;
            metagameService.HighScoreUpdated += OnHighScoreUpdated;
        }

        private void OnHighScoreUpdated(int score)
        {
            saveService.OnNewHighScore(score);
        }

        /// <summary>
        /// Only the resulting total is saved; delta is ignored.
        /// </summary>
        private void OnCoinsChanged(int result, int delta)
        {
            saveService.OnCoinsUpdated(result);
        }
    }
}
