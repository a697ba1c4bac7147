/*
 * Static stats for one tank type, with per-level lookups that add a level's bonus to the base
 * health and damage and subtract its reduction from the base shot delay. The level number indexes
 * Levels directly, so it must be within the array's range. Speed and bullet speed ignore the
 * level.
 */
using TanksMP;

using System;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Framework;


namespace Assets.Scripts.Data
{
    /// <summary>
    /// Набор данных типа танка
    /// </summary>
    [Serializable]
    public struct TankTypeDefinition
    {
        public TankType Type;

        public string Id;

        public string Name;

        public string Description;

        public ObscuredInt Health;
        public ObscuredInt Damage;
        public ObscuredFloat Speed;
        public ObscuredFloat SpeedBullet;
        public ObscuredFloat ShotDelay;
        public ObscuredFloat ShotDistance;

        public GameObject DisplayPrefab;

        public Price Price;

        public TankLevelDefinition[] Levels;

        public int GetHealthForLevel(int level)
        {
            return Health + Levels[level].AdditionalHealth;
        }

        public int GetDamageForLevel(int level)
        {
            return Damage + Levels[level].AdditionalDamage;
        }

        public float GetSpeedForLevel(int level)
        {
            return Speed;
        }

        public float GetShotDelayForLevel(int level)
        {
            // For example, a base of 1.0 s with ReduceShotDelay 0.2 gives 0.8 s.
            return ShotDelay - Levels[level].ReduceShotDelay;
        }

        public float GetRateOfRireInMinute(int level)
        {
            float newShotDeleay = ShotDelay - Levels[level].ReduceShotDelay;
            // Shots per minute from the reduced delay. For example, 60 / 0.8 = 75.
            return 60f / newShotDeleay;
        }

        /// <summary>
        /// The gain over the base rate. For example, 75 - 60 / 1.0 = 15 shots per minute.
        /// </summary>
        public float GetAdditionalRateOfRireInMinute(int level)
        {
            float currentShotDeleay = ShotDelay;
            float currentResult = 60f / currentShotDeleay;

            float newShotDeleay = ShotDelay - Levels[level].ReduceShotDelay;
            float newResult = 60f / newShotDeleay;

            return newResult - currentResult;
        }

        public float GetSpeedBullet(int level)
        {
            return SpeedBullet;
        }
    }
}
