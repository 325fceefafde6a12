/*
 * Keeps the tally for one match: orb and super-orb counts accumulated from deltas, a score taken
 * from distance, and a high-score flag. Super orbs are what the match reports as soft currency.
 * Start stores the parent that OnPlayerDead later notifies of completion, so Start must run first.
 */
using Obbera.TelbeDex.HyperCasual.Services.CasualMatches;

namespace Obbera.IcoBitZip.Metagame {
    public class IcoBitZipMatch : IHyperCasualMatch {
        bool isActive;
        int orbs;
        int superOrbs;
        int score;
        IHyperCasualMatchParent parent;

        public bool IsActive => isActive;

        public bool BeatHighScore { get; private set; }

        public int GetSoftCurrencyAmount() {
            return superOrbs;
        }

        public int GetScore() {
            return score;
        }

        public int GetCollectedOrbs() {
            return orbs;
        }

        public void Start(IHyperCasualMatchParent parent) {
            this.parent = parent;
        }

        public void RegisterCollectedOrbs(int delta) {
            orbs += delta;
        }

        public void RegisterCollectedSuperOrbs(int delta) {
            superOrbs += delta;
        }

        public void RegisterPlayerDistance(float distanceTravelled) {
            // This overwrites the score instead of adding to it, and truncates the latest
            // distance, so 12.9 becomes 12.
            score = (int)distanceTravelled;
        }

        public void OnPlayerDead() {
            this.parent.OnCompleted(this);
        }

        public void RegisterBeatHighScore() {
            BeatHighScore = true;
        }
    }
}
