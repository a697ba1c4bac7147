/*
 * Saved state of one booster weapon; the constructor sets only the weapon and the amount, so level
 * and upgrade time keep their defaults.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class BoosterData
    {
        public WeaponType WeaponType;
        public ObscuredInt Amount;
        public ObscuredInt CurrentLevel;
        public ObscuredFloat UpgradeTimeLeft;

        public BoosterData(WeaponType weaponType, int amount)
        {
            WeaponType = weaponType;
            Amount = amount;
        }
    }
}
