/*
 * A serializable booster definition whose reward carries one weapon type.
 */
using System;
using TanksMP;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class BoosterDefinition
    {
        public BoosterReward Reward;
    }

    [Serializable]
    public class BoosterReward
    {
        public WeaponType Type;
    }
}
