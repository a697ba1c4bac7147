using System;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class PlayerLevelDefinition
    {
        /// <summary>
        /// Experience needed to reach this level from the one before.
        /// </summary>
        public int Experience;
        public PlayerLevelReward[] Rewrads;
    }

    [Serializable]
    public class PlayerLevelReward
    {
        public PriceCurrency Currency;
        public int Amount;
    }
}
