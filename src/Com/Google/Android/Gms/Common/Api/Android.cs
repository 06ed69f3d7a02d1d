/*
 * Declares Java-style interfaces: a result exposing a Status, a callback for such results, and
 * read-only player statistics getters.
 */
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;

namespace Com.Google.Android.Gms.Common.Api {
    public interface Result {
        Status getStatus();
    }
    /// <summary>
    /// The constraint R : Result lets onResult take a specific result type while still guaranteeing
    /// getStatus.
    /// </summary>
    public interface ResultCallback<R> where R : Result {
        void onResult(R arg_Result_1);
    }
}
namespace Com.Google.Android.Gms.Games.Stats {
    public interface PlayerStats {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}
