/*
 * Sends two custom analytics events, each a dictionary of named values: free-energy purchases with
 * their amount, and booster purchases with the booster name and amount.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Analytics
{
    public static class AnalyticsManager
    {
        public static void BuyFreeEnergy(int amount)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("BuyFreeEnergy", new Dictionary<string, object>
            {
                { "Amount", amount }
            });
        }

        public static void BuyBooster(string booster, int amount)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("BuyBooster", new Dictionary<string, object>
            {
                { "Booster", booster },
                { "Amount", amount }
            });
        }
    }
}
