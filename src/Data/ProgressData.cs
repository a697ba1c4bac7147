/*
 * Holds a player's saved progress as one Unity-serializable object: level and experience,
 * currencies, current selections, unlocked tanks, colors and decorations, boosters, energy timing,
 * starter-pack state, settings and tutorial flag. The constructor builds a fresh default save by
 * reading counts and definitions from the tanks and boosters library singletons, so those
 * singletons need to exist before it runs. The serialization callbacks change nothing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class ProgressData : ISerializationCallbackReceiver
    {
        public ObscuredInt Experience;
        public ObscuredInt PlayerLevel;
        public int LastShowDialogForLevelUp;
        public ObscuredInt Gold;
        public ObscuredInt Crystals;
        public ObscuredInt SelectedTank;
        public ObscuredInt SelectedDecoration;
        public ObscuredInt SelectedTankColor;
        public TankData[] UnlockedTanks;
        public bool[] UnlockedTankColors;
        public DecorationData[] Decorations;
        public List<BoosterData> Boosters;
        public ObscuredString LogOutTime;
        public ObscuredInt Energy;
        public ObscuredFloat EnergyCurrentLeftTime;

        public float StarterPackCurrentTime;
        public bool StarterPackBouth;

        public Assets.Scripts.Data.GameSettings.LocalGameSettingsData GameSettingsData;

        public bool TutorialComplete;

        public ProgressData()
        {
            // The creation time is stored as text in the current culture's default date format.
            LogOutTime = DateTime.Now.ToString();
            var tanksLibrary = Framework.Singleton<TanksLibrary>.Instance;
            if (tanksLibrary != null)
            {
                var tankDefinitionsCount = tanksLibrary.GetNumberOfDefinitions();
                // Every slot gets its own new TankData, so no element is left null.
                UnlockedTanks = new TankData[tankDefinitionsCount];
                for (var i = 0; i < tankDefinitionsCount; i++)
                {
                    UnlockedTanks[i] = new TankData();
                }

                var numberOfColors = tanksLibrary.GetNumberOfColors();
                // bool arrays start all false, so every color slot begins false.
                UnlockedTankColors = new bool[numberOfColors];

                var numberOfDecorations = tanksLibrary.GetNumberOfDecorations();
                Decorations = new DecorationData[numberOfDecorations];
                for (var i = 0; i < numberOfDecorations; i++)
                {
                    Decorations[i] = new DecorationData();
                }
            }
            else
            {
                // In this branch UnlockedTanks, UnlockedTankColors and Decorations stay null.
                Debug.LogError("No tank library. Failed to init unlocked tanks");
            }

            // The list is created before the library check, so it is empty rather than null when
            // the library is missing.
            Boosters = new List<BoosterData>();
            var boostersLibrary = Framework.Singleton<BoostersLibrary>.Instance;
            if (boostersLibrary != null)
            {
                foreach (var booster in boostersLibrary.GetAllDefinitions())
                {
                    var count = 0;
                    // FirstAid rewards start at 10 and every other type at 20; for example three
                    // definitions with one FirstAid give counts 10, 20 and 20.
                    if (booster.Reward.Type == TanksMP.WeaponType.FirstAid)
                    {
                        count = 10;
                    }
                    else
                    {
                        count = 20;
                    }
                    Boosters.Add(new BoosterData(booster.Reward.Type, count));
                }
            }
            else
            {
                Debug.LogError("No boosters library. Failed to init unlocked tanks");
            }

            // Settings always start as a new default object, whatever the library checks found.
            GameSettingsData = new Data.GameSettings.LocalGameSettingsData();
        }

        /// <summary>
        /// Both callbacks are empty, so Unity's hooks around serialization leave the fields as they
        /// are.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }
    }
}
