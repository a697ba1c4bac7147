/*
 * Saved state of one tank: an unlock flag plus an obscured level and upgrade time.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class TankData
    {
        public bool Unlocked;
        public ObscuredInt CurrentLevel;
        public ObscuredFloat UpgradeTimeLeft;
    }
}
