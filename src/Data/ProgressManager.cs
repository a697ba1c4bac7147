/*
 * Holds the player's saved progress (currencies, energy, tank and booster upgrades, decorations,
 * experience, settings) in one ProgressData object and is the single place that reads and changes
 * it. Awake fills in defaults, hands the object to an encrypted JSON saver to load, then applies
 * the time elapsed since LogOutTime to upgrade timers and energy. Update then runs the same timers
 * every frame from Time.deltaTime. Mutators save through SaveData and raise change events so UI
 * can follow. Pause and quit stamp LogOutTime and save, which gives the next Awake its offline
 * interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;
using UnityEngine;
using Assets.Scripts.Analytics;
using Assets.Scripts.Framework;


namespace Assets.Scripts.Data
{
    /// <summary>
    /// Data persistence
    /// </summary>
    public class ProgressManager : PersistentSingleton<ProgressManager>
    {
        /// <summary>
        /// Inspector values: the energy cap, the seconds needed for one energy point, and the
        /// starting turret speed. They seed new data and are reused as the cap and timer length on
        /// every refill.
        /// </summary>
        public ObscuredInt MaxEnergy;
        public ObscuredFloat OneEnergyRefillTime;
        public ObscuredFloat DefaultTurrentRotationSpeed;
        /// <summary>
        /// NonSerialized keeps Unity from serializing the saver and the progress object; both are
        /// created in Awake, so no member may be used before Awake has run.
        /// </summary>
        [NonSerialized]
        IDataSaver _saver;

        [NonSerialized]
        ProgressData _data;

        /// <summary>
        /// Set only as the last step of Awake, after load and offline catch-up, so IsInitialized
        /// reports that the data is ready to read.
        /// </summary>
        private bool _initalized = false;

        // ====================== Событиия ========================

        public event Action<int> OnGoldChanged;
        /// <summary>
        /// Raised with the new total after any crystal change that passes the argument checks.
        /// </summary>
        public event Action<int> OnCrystalsChanged;
        /// <summary>
        /// Raised with the booster type and its new count after AddBooster or a successful
        /// RemoveBooster.
        /// </summary>
        public event Action<WeaponType, int> OnBoostersChanged;
        /// <summary>
        /// Raised with the tank's new level by LevelUpTank and SetTankLevel.
        /// </summary>
        public event Action<int> OnChangeTankLevel;
        /// <summary>
        /// Raised with the booster's new level by BoosterLevelUp and SetBoosterLevel.
        /// </summary>
        public event Action<int> OnChangeBoosterLevel;
        /// <summary>
        /// Raised with the new player level after that level's rewards have been granted.
        /// </summary>
        public event Action<int> OnPlayerLevelUp;

        public event Action OnStarterPackBouth;


        //==========================================================

        public int CrystalsAmount
        {
            // Read-only so that changes go through AddCrystals/RemoveCrystals, which raise
            // OnCrystalsChanged.
            get { return _data.Crystals; }
        }

        public int GoldAmount
        {
            get { return _data.Gold; }
        }

        /// <summary>
        /// These setters write to _data without saving; the change is written on the next SaveData,
        /// pause or quit.
        /// </summary>
        public int SelectedTank
        {
            get { return _data.SelectedTank; }
            set { _data.SelectedTank = value; }
        }
        public int SelectedTankColor
        {
            get { return _data.SelectedTankColor; }
            set { _data.SelectedTankColor = value; }
        }
        public int SelectedTankDecoration
        {
            get { return _data.SelectedDecoration; }
            set { _data.SelectedDecoration = value; }
        }

        /// <summary>
        /// Defaults are written before _saver.Load receives the object. The catch-up steps come
        /// after Load because they read the loaded LogOutTime and timers.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _saver = new EncryptedJsonSaver();
            _data = new ProgressData();
            // The first tank, the first three colours and the first decoration start unlocked.
            // Each write is guarded by a length check so that shorter arrays do not throw.
            if (_data.UnlockedTanks.Length > 0)
            {
                _data.UnlockedTanks[0].Unlocked = true;
            }
            if (_data.UnlockedTankColors.Length > 0)
            {
                _data.UnlockedTankColors[0] = true;
            }
            if (_data.UnlockedTankColors.Length > 1)
            {
                _data.UnlockedTankColors[1] = true;
            }
            if (_data.UnlockedTankColors.Length > 2)
            {
                _data.UnlockedTankColors[2] = true;
            }

            if (_data.Decorations.Length > 0)
            {
                _data.Decorations[0].Unlocked = true;
            }

            _data.Energy = MaxEnergy;
            _data.EnergyCurrentLeftTime = OneEnergyRefillTime;
            _data.GameSettingsData.TurretRotationSpeed = DefaultTurrentRotationSpeed;

            // The starter-pack countdown starts at 172800 seconds.
            _data.StarterPackCurrentTime = 172800f;

            _saver.Load(_data);

            // Catch-up order: tank upgrades, booster upgrades, then energy. A finished upgrade
            // here levels up and saves during Awake.
            UpdateTanksGradeTime();
            UpdateBoostersGradeTime();

            RefillEnergyOnStart();
            _initalized = true;
        }

        public bool IsInitialized()
        {
            return _initalized;
        }

        /// <summary>
        /// Every frame, the tank timers, energy, booster timers and starter-pack countdown advance
        /// by Time.deltaTime. Only time while the game runs is counted here; offline time is
        /// handled once in Awake.
        /// </summary>
        private void Update()
        {
            CheckUpgradeTanks();
            RefillEnergy();
            CheckUpgradeBoosters();
            UpdateStarterPackTime();
        }

        public void CompleteTutorial()
        {
            _data.TutorialComplete = true;
        }

        public bool TutorialIsComplete()
        {
            return _data.TutorialComplete;
        }

        /// <summary>
        /// Counts down by frame time while the game runs, and starts again from 48 hours at zero.
        /// </summary>
        private void UpdateStarterPackTime()
        {
            // When the countdown has gone past zero, adding the period keeps the overshoot. For
            // example, -0.02 becomes 172799.98 before this frame's delta is subtracted.
            if (_data.StarterPackCurrentTime <= 0f)
            {
                _data.StarterPackCurrentTime += 172800f;
            }
            _data.StarterPackCurrentTime -= Time.deltaTime;
        }

        public float GetStarterPackTime()
        {
            return _data.StarterPackCurrentTime;
        }

        /// <summary>
        /// The flag is set in memory only, with no SaveData call, and the event is raised
        /// afterwards.
        /// </summary>
        public void BouthStarterPack()
        {
            _data.StarterPackBouth = true;
            if (OnStarterPackBouth != null)
            {
                OnStarterPackBouth();
            }
        }

        public bool StarterPackIsBouth()
        {
            return _data.StarterPackBouth;
        }

        // =============================== ENERGY System ==================================
        /// <summary>
        /// Обновление енегрии на старте
        /// </summary>
        private void RefillEnergyOnStart()
        {
            //Восстанавливать только если не полная энергия
            if (_data.Energy < MaxEnergy)
            {
                // Seconds between now and the stored LogOutTime, which DateTime.Parse reads back
                // from the DateTime.Now.ToString() text written on pause or quit. A zero or
                // negative gap skips all restoration.
                float diffTime = (float)(DateTime.Now - DateTime.Parse(_data.LogOutTime)).TotalSeconds;
                //Restore energy
                if (diffTime > 0)
                {
                    // Example with OneEnergyRefillTime 300 and 100 s left on the current point. A
                    // 60 s gap only shortens the timer, leaving 40 s.
                    if (diffTime < _data.EnergyCurrentLeftTime)
                    {
                        //Стало на diff лучше
                        _data.EnergyCurrentLeftTime -= diffTime;

                    } else
                    {
                        //Оставшееся время диффа
                        diffTime -= _data.EnergyCurrentLeftTime;

                        //Добавляем одну энергию так как было преведено timeleft
                        _data.Energy += 1;

                        // With less than one full period left, for example 200 s, the new timer is
                        // 300 - 200 = 100 s.
                        if (diffTime < OneEnergyRefillTime)
                        {
                            _data.EnergyCurrentLeftTime = OneEnergyRefillTime - diffTime;
                            return;
                        }

                        //Количество времени оставшееся полностью которое может перейти на другую энергию
                        float restTime = diffTime / OneEnergyRefillTime;
                        //Количество времени не перешедшее полностью на другую энергию
                        float notFullTime = diffTime % OneEnergyRefillTime;

                        //Добавляем энергию на полную количество
                        _data.Energy += (int)restTime;
                        // At or over the cap, the energy is clamped and the timer is reset to a
                        // full period. Below the cap, the timer is 300 - 50 = 250 s.
                        if (_data.Energy >= MaxEnergy)
                        {
                            _data.Energy = MaxEnergy;
                            _data.EnergyCurrentLeftTime = OneEnergyRefillTime;
                        } else
                        {
                            _data.EnergyCurrentLeftTime = OneEnergyRefillTime - notFullTime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Постепенное восполнение энергии
        /// </summary>
        private void RefillEnergy()
        {
            // The timer runs only while below the cap. Reaching zero adds one point and restarts a
            // full period. Any overshoot within the frame is dropped, not carried over.
            if (_data.Energy < MaxEnergy)
            {
                _data.EnergyCurrentLeftTime -= Time.deltaTime;

                if (_data.EnergyCurrentLeftTime <= 0)
                {
                    _data.EnergyCurrentLeftTime = OneEnergyRefillTime;
                    _data.Energy += 1;
                }
            }
        }

        /// <summary>
        /// Добавляет время прошедший с момента вызодя из игры к оставшемуся на постройку времени и постраивает
        /// </summary>
        private void UpdateTanksGradeTime()
        {
            // The offline gap is subtracted from every running tank upgrade. Timers at zero are
            // not running and are skipped.
            float diffTime = (float)(DateTime.Now - DateTime.Parse(_data.LogOutTime)).TotalSeconds;

            for (int i = 0; i < _data.UnlockedTanks.Length; i++)
            {
                if (_data.UnlockedTanks[i].UpgradeTimeLeft > 0)
                {
                    _data.UnlockedTanks[i].UpgradeTimeLeft -= diffTime;
                    if (_data.UnlockedTanks[i].UpgradeTimeLeft <= 0)
                    {
                        _data.UnlockedTanks[i].UpgradeTimeLeft = 0;
                        // LevelUpTank raises the level, zeroes the timer and saves, so several
                        // tanks can finish in this one loop.
                        LevelUpTank(i);
                    }
                }
            }
        }

        /// <summary>
        /// Получить количество энергии
        /// </summary>
        public int GetEnergy()
        {
            return _data.Energy;
        }

        /// <summary>
        /// Возвращает количество кристалов для покупки энергии
        /// </summary>
        public int GetPriceEnergy()
        {
            // Four crystals per missing point. For example, a cap of 10 with 7 held costs 3 * 4 =
            // 12.
            int needEnergy = MaxEnergy - _data.Energy;
            return needEnergy * 4;
        }

        /// <summary>
        /// Заполняет энергию полностью
        /// </summary>
        public void RefillEnergyToFull()
        {
            _data.Energy = MaxEnergy;
            _data.EnergyCurrentLeftTime = OneEnergyRefillTime;
        }

        /// <summary>
        /// Полная ли энергия
        /// </summary>
        public bool EnergyIsMax()
        {
            // Exact equality is used, so this is true only when Energy equals the cap.
            return _data.Energy == MaxEnergy;
        }

        /// <summary>
        /// Получить остаток времени восполнения 1 энергии
        /// </summary>
        public float GetEnergyLeftTime()
        {
            return _data.EnergyCurrentLeftTime;
        }

        /// <summary>
        /// Убирает энергию от текущей
        /// </summary>
        public void RemoveEnergy(int amount)
        {
            // When there is not enough energy, the call logs and changes nothing. It neither goes
            // negative nor partially deducts.
            if (_data.Energy >= amount)
            {
                _data.Energy -= amount;
            }
            else
            {
                Debug.Log("<color=red>Energy amount < then.</color>" + amount);
            }
        }

        public void AddEnergy(int amount)
        {
            // The addition is capped at MaxEnergy, and reaching the cap resets the refill timer.
            // Analytics is given the requested amount, not the amount actually kept.
            _data.Energy += amount;
            if (_data.Energy >= MaxEnergy)
            {
                _data.Energy = MaxEnergy;
                _data.EnergyCurrentLeftTime = OneEnergyRefillTime;
            }

            AnalyticsManager.BuyFreeEnergy(amount);
        }

        //================================================== 

        /// <summary>
        /// Проверяет постепенное улучшенеи танков
        /// </summary>
        private void CheckUpgradeTanks()
        {
            // This is the per-frame counterpart of UpdateTanksGradeTime. The same zero check and
            // LevelUpTank call finish an upgrade when its timer crosses zero.
            for (int i = 0; i < _data.UnlockedTanks.Length; i++)
            {
                if (_data.UnlockedTanks[i].UpgradeTimeLeft > 0)
                {
                    _data.UnlockedTanks[i].UpgradeTimeLeft -= Time.deltaTime;
                    if (_data.UnlockedTanks[i].UpgradeTimeLeft <= 0)
                    {
                        _data.UnlockedTanks[i].UpgradeTimeLeft = 0;
                        LevelUpTank(i);
                    }
                }
            }
        }

        /// <summary>
        /// Only crystals and gold can be checked. Every other currency reports false.
        /// </summary>
        public bool CheckCurrency(PriceCurrency currency, int amount)
        {
            switch (currency)
            {
                case PriceCurrency.Crystals:
                    return CrystalsAmount >= amount;
                case PriceCurrency.Gold:
                    return this.GoldAmount >= amount;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns -1 for currencies with no stored balance here, such as experience.
        /// </summary>
        public int GetAmountCurrency(PriceCurrency currency)
        {
            switch (currency)
            {
                case PriceCurrency.Crystals:
                    return CrystalsAmount;
                case PriceCurrency.Gold:
                    return GoldAmount;
                case PriceCurrency.Energy:
                    return this.GetEnergy();
            }
            return -1;
        }

        /// <summary>
        /// Only gold has a crystal price, at 40 gold per crystal with integer division. For
        /// example, 100 gold costs 2 crystals and 39 gold costs 0. Every other currency returns 0,
        /// never null.
        /// </summary>
        public int? GetPriceInCrystals(PriceCurrency currency, int amount)
        {
            int? result = 0;
            switch (currency)
            {
                case PriceCurrency.Gold:
                    result = amount / 40;
                    break;
            }
            return result;
        }

        public int? GetPriceInCrystals(Price price)
        {
            return GetPriceInCrystals(price.Currency, price.Cost);
        }

        /// <summary>
        /// The conversion happens only when the crystal price is above zero. The crystals are
        /// removed first and then the full amount of the target currency is added.
        /// </summary>
        public void ConvertToCrystals(PriceCurrency currency, int amount)
        {
            var crystalsPrice = GetPriceInCrystals(currency, amount);
            if (crystalsPrice.HasValue && crystalsPrice > 0)
            {
                this.RemoveCurrency(PriceCurrency.Crystals, crystalsPrice.Value);
                this.AddCurrency(currency, amount);
            }
        }

        /// <summary>
        /// Currencies without a case here are ignored silently.
        /// </summary>
        public void AddCurrency(PriceCurrency currency, int currencyToAdd)
        {
            switch (currency)
            {
                case PriceCurrency.Crystals:
                    AddCrystals(currencyToAdd);
                    break;
                case PriceCurrency.Gold:
                    AddGold(currencyToAdd);
                    break;
                case PriceCurrency.Exp:
                    AddExperience(currencyToAdd);
                    break;
                case PriceCurrency.Energy:
                    AddEnergy(currencyToAdd);
                    break;
            }
        }

        /// <summary>
        /// Only crystals and gold can be removed. Other currencies are ignored silently.
        /// </summary>
        public void RemoveCurrency(PriceCurrency currency, int currencyToRemove)
        {
            switch (currency)
            {
                case PriceCurrency.Crystals:
                    RemoveCrystals(currencyToRemove);
                    break;
                case PriceCurrency.Gold:
                    RemoveGold(currencyToRemove);
                    break;
            }
        }

        public void RemoveCurrency(Price price)
        {
            RemoveCurrency(price.Currency, price.Cost);
        }

        /// <summary>
        /// A negative amount only logs. Otherwise the gold is saved (unless saveProgress is false)
        /// before OnGoldChanged fires.
        /// </summary>
        public void AddGold(int currencyToAdd, bool saveProgress = true)
        {
            if (currencyToAdd >= 0)
            {
                _data.Gold += currencyToAdd;

                if (saveProgress)
                {
                    SaveData();
                }

                if (OnGoldChanged != null)
                {
                    OnGoldChanged(_data.Gold);
                }
            }
            else
            {
                Debug.Log("<color=red>Attempting to add negative currency. Please use RemoveGold for this.</color>");
            }
        }

        public void RemoveGold(int currencyToRemove, bool saveProgress = true)
        {
            if (currencyToRemove >= 0)
            {
                // Overspending clamps to zero. For example, 50 gold minus 80 leaves 0, not -30.
                _data.Gold -= currencyToRemove;
                if (_data.Gold < 0)
                {
                    _data.Gold = 0;
                }
                if (OnGoldChanged != null)
                {
                    OnGoldChanged(_data.Gold);
                }
                if (saveProgress)
                {
                    SaveData();
                }
            }
            else
            {
                Debug.Log("<color=red>Attempting to remove negative currency. Please use AddGold for this.</color>");
            }
        }

        public void AddCrystals(int crystalsToAdd, bool saveProgress = true)
        {
            if (crystalsToAdd >= 0)
            {
                // This follows the same path as AddGold: save first, then raise the event.
                _data.Crystals += crystalsToAdd;
                if (saveProgress)
                {
                    SaveData();
                }

                if (OnCrystalsChanged != null)
                {
                    OnCrystalsChanged(_data.Crystals);
                }
            }
            else
            {
                Debug.Log("<color=red>Attempting to add negative currency. Please use RemoveGold for this.</color>");
            }
        }

        public void RemoveCrystals(int crystalsToRemove, bool saveProgress = true)
        {
            if (crystalsToRemove >= 0)
            {
                // Removing zero returns early with no event or save, unlike RemoveGold, which
                // still raises its event and saves for zero.
                if (crystalsToRemove == 0)
                {
                    return;
                }
                _data.Crystals -= crystalsToRemove;
                if (_data.Crystals < 0)
                {
                    _data.Crystals = 0;
                }
                if (OnCrystalsChanged != null)
                {
                    OnCrystalsChanged(_data.Crystals);
                }

                if (saveProgress)
                {
                    SaveData();
                }
            }
            else
            {
                Debug.Log("<color=red>Attempting to remove negative currency. Please use AddCrystals for this.</color>");
            }
        }

        public bool IsTankUnlocked(int index)
        {
            if (_data.UnlockedTanks.Length > index && index >= 0)
            {
                return _data.UnlockedTanks[index].Unlocked;
            }
            return false;
        }

        /// <summary>
        /// Unlocking saves at once.
        /// </summary>
        public void UnlockTank(int index)
        {
            if (_data.UnlockedTanks.Length > 0 && index >= 0)
            {
                _data.UnlockedTanks[index].Unlocked = true;
                SaveData();
                return;
            }
            throw new IndexOutOfRangeException("Tank color index invalid");
        }

        public bool IsTankGrading()
        {
            // Indexes UnlockedTanks by the currently selected tank.
            return _data.UnlockedTanks[SelectedTank].UpgradeTimeLeft > 0;
        }

        public void StartUpgradeTank(int index, float upgadeTime)
        {
            // This only sets the timer, without saving. CheckUpgradeTanks or the offline catch-up
            // later counts it down and calls LevelUpTank at zero.
            _data.UnlockedTanks[index].UpgradeTimeLeft = upgadeTime;
        }

        /// <summary>
        /// Increments the level by one, clears the timer, saves, then raises OnChangeTankLevel with
        /// the new level.
        /// </summary>
        public void LevelUpTank(int index)
        {
            if (_data.UnlockedTanks.Length > 0 && index >= 0)
            {
                _data.UnlockedTanks[index].CurrentLevel++;
                _data.UnlockedTanks[index].UpgradeTimeLeft = 0;
                SaveData();
                if (OnChangeTankLevel != null)
                {
                    OnChangeTankLevel(_data.UnlockedTanks[index].CurrentLevel);
                }
                return;
            }
            throw new IndexOutOfRangeException("Tank color index invalid");
        }

        /// <summary>
        /// Sets an exact level instead of incrementing. It saves and raises the event with the
        /// given level but leaves any running upgrade timer in place.
        /// </summary>
        public void SetTankLevel(int index, int level)
        {
            if (_data.UnlockedTanks.Length > 0 && index >= 0)
            {
                _data.UnlockedTanks[index].CurrentLevel = level;
                SaveData();
                if (OnChangeTankLevel != null)
                {
                    OnChangeTankLevel(level);
                }
                return;
            }
            throw new IndexOutOfRangeException("Tank color index invalid");
        }

        /// <summary>
        /// A null index means the selected tank. Any other index is read directly.
        /// </summary>
        public int GetTankLevel(int? index = null)
        {
            if (index == null)
            {
                return _data.UnlockedTanks[SelectedTank].CurrentLevel;
            }

            if (_data.UnlockedTanks.Length > 0 && index != null && index.Value >= 0)
            {
                return _data.UnlockedTanks[index.Value].CurrentLevel;
            }
            Debug.Log("<color=red>Not found tank for index - </color>" + index);
            return -1;
        }

        public float GetTankTimeLeft(int index)
        {
            if (_data.UnlockedTanks.Length > 0 && index >= 0)
            {
                return _data.UnlockedTanks[index].UpgradeTimeLeft;
            }
            Debug.Log("<color=red>Not found tank for index - </color>" + index);
            return -1;
        }

        public int GetCostTankSpeedUp(int index)
        {
            if (_data.UnlockedTanks.Length > 0 && index >= 0)
            {
                // One crystal per full 120 seconds remaining, truncated. For example, 250 s costs
                // 2 and 119 s costs 0.
                return (int)(_data.UnlockedTanks[index].UpgradeTimeLeft / 120f);
            }
            Debug.Log("<color=red>Not found tank for index - </color>" + index);
            return 0;
        }

        /// <summary>
        /// Доступен ли выбранный цвет
        /// </summary>
        public bool IsTankColorUnlocked(int index)
        {
            if (_data.UnlockedTankColors.Length > index && index >= 0)
            {
                return _data.UnlockedTankColors[index];
            }
            return false;
        }

        /// <summary>
        /// Устанавливает цвет танку под индексом Selected_Tank
        /// </summary>
        public void SetTankColor(int index)
        {
            // This writes the same field as the SelectedTankColor setter and does not save.
            _data.SelectedTankColor = index;
        }

        /// <summary>
        /// Делает цвет танка доступным
        /// </summary>
        public void UnlockTankColor(int index)
        {
            // Index 0 is rejected here by the index > 0 test and throws, while Awake already
            // unlocks colour 0.
            if (_data.UnlockedTankColors.Length > 0 && index > 0)
            {
                _data.UnlockedTankColors[index] = true;
                SaveData();
                return;
            }
            throw new IndexOutOfRangeException("Tank color index invalid");
        }

        //================================================== Decorations
        public bool IsDecorationUnlocked(int index)
        {
            if (_data.Decorations.Length > index && index >= 0)
            {
                return _data.Decorations[index].Unlocked;
            }
            return false;
        }

        /// <summary>
        /// The flag can be set either way, and the change is saved. An index outside the array
        /// throws.
        /// </summary>
        public void SetDecorationUnlocked(int index, bool setUnlocked = true)
        {
            if (_data.Decorations.Length > index && index >= 0)
            {
                _data.Decorations[index].Unlocked = setUnlocked;
                SaveData();
                return;
            }
            throw new IndexOutOfRangeException("Tank index invalid");
        }

        public bool IsColourUnlockedForDecoration(int decorationIndex, int colourIndex)
        {
            if (_data.Decorations.Length > decorationIndex && decorationIndex >= 0)
            {
                return _data.Decorations[decorationIndex].AvailableColours.Contains(colourIndex);
            }
            return false;
        }

        public void SetDecorationColourUnlocked(int decorationIndex,
                                                                     int colourIndex,
                                                                     bool setUnlocked = true)
        {
            // The list is changed only when the current state differs, so AvailableColours never
            // gets a duplicate entry and Remove is never called for a missing one.
            if (_data.Decorations.Length > decorationIndex &&
                decorationIndex >= 0 &&
                IsColourUnlockedForDecoration(decorationIndex, colourIndex) != setUnlocked)
            {
                if (setUnlocked)
                {
                    _data.Decorations[decorationIndex].AvailableColours.Add(colourIndex);
                }
                else
                {
                    _data.Decorations[decorationIndex].AvailableColours.Remove(colourIndex);
                }
            }

            // SaveData runs in every case, including an out-of-range index or no change.
            SaveData();
        }

        public int GetSelectedMaterialForDecoration(int decorationIndex)
        {
            if (_data.Decorations.Length > decorationIndex && decorationIndex >= 0)
            {
                return _data.Decorations[decorationIndex].SelectedColourIndex;
            }
            return -1;
        }

        /// <summary>
        /// Out-of-range indices are ignored. The choice is not saved here.
        /// </summary>
        public void SetSelectedMaterialForDecoration(int decorationIndex, int materialIndex)
        {
            if (_data.Decorations.Length > decorationIndex && decorationIndex >= 0)
            {
                _data.Decorations[decorationIndex].SelectedColourIndex = materialIndex;
            }
        }

        //=================================================

        /// <summary>
        /// Если дели улучшает
        /// </summary>
        public bool IsBoosterGrading(WeaponType type)
        {
            // Find returns null when no booster has this type, and the member access then throws a
            // NullReferenceException.
            return _data.Boosters.Find(data => data.WeaponType == type).UpgradeTimeLeft > 0;
        }

        public void StartUpgradeBooster(WeaponType type, float upgadeTime)
        {
            // BoosterData must be a reference type, since the foreach loops below assign its
            // fields. Setting the timer on the found object therefore changes the list entry
            // itself.
            BoosterData b = _data.Boosters.Find(data =>
            {
                return data.WeaponType == type;
            });
            b.UpgradeTimeLeft = upgadeTime;
        }

        public float GetBoosterTimeLeft(WeaponType type)
        {
            BoosterData b = _data.Boosters.Find(boosterData =>
            {
                return boosterData.WeaponType == type;
            });
            return b.UpgradeTimeLeft;
        }

        public int GetCostBoosterSpeedUp(WeaponType type)
        {
            BoosterData b = _data.Boosters.Find(boosterData =>
            {
                return boosterData.WeaponType == type;
            });
            // The cast happens before the division, so the result is whole seconds / 120. For
            // example, 250.7 s gives 250 / 120 = 2 crystals.
            return (int)b.UpgradeTimeLeft / 120;
        }

        /// <summary>
        /// Проверяет постепенное улучшенеи бустеров
        /// </summary>
        private void CheckUpgradeBoosters()
        {
            // Per-frame booster timers follow the same countdown as CheckUpgradeTanks and call
            // BoosterLevelUp at zero.
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.UpgradeTimeLeft > 0)
                {
                    data.UpgradeTimeLeft -= Time.deltaTime;
                    if (data.UpgradeTimeLeft <= 0)
                    {
                        data.UpgradeTimeLeft = 0;
                        BoosterLevelUp(data.WeaponType);
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет время прошедший с момента вызодя из игры к оставшемуся на постройку времени и постраивает
        /// </summary>
        private void UpdateBoostersGradeTime()
        {
            // The offline catch-up for boosters uses the same gap as UpdateTanksGradeTime.
            float diffTime = (float)(DateTime.Now - DateTime.Parse(_data.LogOutTime)).TotalSeconds;
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.UpgradeTimeLeft > 0)
                {
                    data.UpgradeTimeLeft -= diffTime;
                    if (data.UpgradeTimeLeft <= 0)
                    {
                        data.UpgradeTimeLeft = 0;
                        BoosterLevelUp(data.WeaponType);
                    }
                }
            }
        }

        public void BoosterLevelUp(WeaponType type)
        {
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.WeaponType == type)
                {
                    // Only the first booster of this type is raised one level. Its timer is
                    // cleared, the change saved and the event raised, then the loop breaks.
                    data.CurrentLevel++;
                    data.UpgradeTimeLeft = 0;
                    SaveData();
                    if (OnChangeBoosterLevel != null)
                    {
                        OnChangeBoosterLevel(data.CurrentLevel);
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Only the booster of this type gets the level, as in BoosterLevelUp.
        /// </summary>
        public void SetBoosterLevel(WeaponType type, int level)
        {
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.WeaponType != type)
                {
                    continue;
                }
                data.CurrentLevel = level;
                SaveData();
                if (OnChangeBoosterLevel != null)
                {
                    OnChangeBoosterLevel(level);
                }
            }
        }

        /// <summary>
        /// The count changes without a save, and analytics records the purchase. A type with no
        /// entry does nothing.
        /// </summary>
        public void AddBooster(WeaponType type, int amount)
        {
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.WeaponType == type)
                {
                    data.Amount += amount;
                    if (OnBoostersChanged != null)
                    {
                        OnBoostersChanged(type, data.Amount);
                    }
                    AnalyticsManager.BuyBooster(type.ToString(), amount);
                    break;
                }
            }
        }

        public void RemoveBooster(WeaponType type, int amount)
        {
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.WeaponType == type)
                {
                    // If asking for more than is held, the count stays unchanged and an error is
                    // logged.
                    if (data.Amount < amount)
                    {
                        Debug.LogError("Can't remove booster " + type + " так как количество: " + data.Amount + " меньше чем " + amount);
                    }
                    else
                    {
                        data.Amount -= amount;
                        if (OnBoostersChanged != null)
                        {
                            OnBoostersChanged(type, data.Amount);
                        }
                    }
                    break;
                }
            }
        }

        public int GetAmountBooster(WeaponType type)
        {
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.WeaponType == type)
                {
                    return data.Amount;
                }
            }
            // A missing type returns -1 here, but 0 from GetBoosterLevel.
            return -1;
        }

        public int GetBoosterLevel(WeaponType type)
        {
            foreach (BoosterData data in _data.Boosters)
            {
                if (data.WeaponType == type)
                {
                    return data.CurrentLevel;
                }
            }
            return 0;
        }

        public void AddExperience(int amount)
        {
            // At most one level is gained per call. For example, 80 exp + 50 = 130 against 100
            // needed for the next level carries 30 into that level. If the carry exceeds the
            // following threshold, that level waits for the next AddExperience.
            _data.Experience += amount;

            int expForNextLevel = PlayerLibrary.Instance.GetExperienceForLevel(_data.PlayerLevel + 1);

            if (_data.Experience >= expForNextLevel)
            {
                int remain = _data.Experience - expForNextLevel;
                PlayerLevelUp(remain);
            }
        }

        public int GetExperience()
        {
            return _data.Experience;
        }

        public int GetPlayerLevel()
        {
            return _data.PlayerLevel;
        }

        public void PlayerLevelUp(int remainExp)
        {
            _data.PlayerLevel++;

            _data.Experience = remainExp;

            // Rewards come from the definition for the new level.
            PlayerLevelDefinition def = PlayerLibrary.Instance.GetDefinition(_data.PlayerLevel);

            foreach (var reward in def.Rewrads)
            {
                // An energy reward refills to full and ignores its Amount. Other rewards go
                // through AddCurrency, so an experience reward re-enters AddExperience.
                if (reward.Currency == PriceCurrency.Energy)
                {
                    RefillEnergyToFull();
                }
                else
                {
                    AddCurrency(reward.Currency, reward.Amount);
                }
            } 

            if (OnPlayerLevelUp != null)
            {
                OnPlayerLevelUp(_data.PlayerLevel);
            }
        }

        public void SetLastShopPlayerLevelUp(int value)
        {
            _data.LastShowDialogForLevelUp = value;
        }

        public int GetLastShowPlayerLevelUp()
        {
            return _data.LastShowDialogForLevelUp;
        }

        public bool IsPlayerLevelUpShowing()
        {
            // True when the level-up dialog has already been recorded for the current level.
            return _data.LastShowDialogForLevelUp == _data.PlayerLevel;
        }

        public void SetPlayerLevelUpDIalogIsShowing()
        {
            _data.LastShowDialogForLevelUp = _data.PlayerLevel;
        }


        //===============================
        public void SetTurrentRotationSpeed(float speed)
        {
            _data.GameSettingsData.TurretRotationSpeed = speed;
        }

        public float GetTurrentRotationSpeed()
        {
            return _data.GameSettingsData.TurretRotationSpeed;
        }

        /// <summary>
        /// Same rule as CheckCurrency, read straight from _data.
        /// </summary>
        public bool CanPurchase(PriceCurrency currency, int cost)
        {
            switch (currency)
            {
                case PriceCurrency.Crystals:
                    return _data.Crystals >= cost;
                case PriceCurrency.Gold:
                    return _data.Gold >= cost;
                default:
                    return false;
            }
        }

        public bool CanPurchase(Price price)
        {
            return CanPurchase(price.Currency, price.Cost);
        }

        public void SaveData()
        {
            _saver.Save(_data);
        }

        protected override void OnDestroy()
        {
            // Only the live singleton instance saves, so another ProgressManager being destroyed
            // does not write its own _data over the stored progress.
            if (Singleton<ProgressManager>.Instance == this)
            {
                SaveData();
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Pausing records LogOutTime and saves, as the system may end a paused game without
        /// OnApplicationQuit. Offline catch-up then counts from the pause.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus == true)
            {
                _data.LogOutTime = DateTime.Now.ToString();
                SaveData();
            }
        }

        private void OnApplicationQuit()
        {
            // Quitting also stamps LogOutTime, which the next Awake reads for offline catch-up.
            _data.LogOutTime = DateTime.Now.ToString();
            SaveData();
        }
    }
}
