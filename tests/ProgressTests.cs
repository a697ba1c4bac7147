/*
 * Exercises the progress manager through the shared scene fixture. Each test changes currencies,
 * energy, unlocks, timers or experience, then either advances engine time with EngineLoop.Step or
 * simulates closing the game with Restart, and asserts the resulting values. Restart rewrites the
 * save with a logout time moved back, so offline timers are checked against that gap. Ranges such
 * as 998 to 1000 leave room for wall-clock seconds that pass between the save and the check.
 */
using System.IO;
using Assets.Scripts.Data;
using TanksMP;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProgressTests : SceneTest
    {
        [Fact]
        public void FirstRunHasTheDefaultsAndEverySaveIsEncryptedAndLoadedOnRestart()
        {
            // A fresh save folder gives five energy, with tank 0, tank colour 2 and decoration 0
            // unlocked but not tank 1 or colour 3, and no save file exists yet.
            Assert.Equal(5, Progress.GetEnergy());
            Assert.True(Progress.IsTankUnlocked(0));
            Assert.False(Progress.IsTankUnlocked(1));
            Assert.True(Progress.IsTankColorUnlocked(2));
            Assert.False(Progress.IsTankColorUnlocked(3));
            Assert.True(Progress.IsDecorationUnlocked(0));
            Assert.False(File.Exists(SavePath));

            Progress.AddGold(70, false);
            // The pause message triggers a save, which ReadSave decrypts to find the 70 gold.
            Progress.gameObject.SendMessage("OnApplicationPause", true);
            Assert.Equal(70, (int)ReadSave().Gold);

            Progress.AddCrystals(3, false);
            // Quitting saves as well, so the file now holds the 3 crystals.
            Application.Quit();
            Assert.Equal(3, (int)ReadSave().Crystals);

            Progress.SetDecorationColourUnlocked(0, 2);
            // The 5 rockets go on top of the library's starting 20, which is why 25 comes back
            // after the restart.
            Progress.AddBooster(WeaponType.Rocket, 5);
            Progress.StartUpgradeTank(0, 1000f);
            Restart();

            Assert.Equal(70, Progress.GoldAmount);
            Assert.Equal(3, Progress.CrystalsAmount);
            Assert.True(Progress.IsColourUnlockedForDecoration(0, 2));
            Assert.Equal(25, Progress.GetAmountBooster(WeaponType.Rocket));
            // The 1000-second tank timer keeps counting through the restart, so up to two seconds
            // may already be gone.
            Assert.InRange(Progress.GetTankTimeLeft(0), 998f, 1000f);
            // The save text contains no plain field name, which shows the JSON is encrypted on
            // disk.
            Assert.DoesNotContain("Gold", File.ReadAllText(SavePath));
        }

        [Fact]
        public void CurrenciesAreAddedRemovedClampedAndConverted()
        {
            var goldEvents = 0;
            Progress.OnGoldChanged += gold => goldEvents++;

            // The negative add is ignored, leaving 100 and raising no event. Removing 150 clamps
            // gold to zero, so only two gold events fire.
            Progress.AddGold(100);
            Progress.AddGold(-10);
            Assert.Equal(100, Progress.GetAmountCurrency(PriceCurrency.Gold));
            // Exactly 100 is affordable but 101 is not.
            Assert.True(Progress.CheckCurrency(PriceCurrency.Gold, 100));
            Assert.False(Progress.CanPurchase(new Price { Currency = PriceCurrency.Gold, Cost = 101 }));

            Progress.RemoveGold(150);
            Assert.Equal(0, Progress.GoldAmount);
            Assert.Equal(2, goldEvents);

            Progress.AddCurrency(PriceCurrency.Crystals, 3);
            // 100 gold is priced at 2 crystals, so converting spends 2 of the 3 crystals and
            // credits the 100 gold.
            Assert.Equal(2, Progress.GetPriceInCrystals(PriceCurrency.Gold, 100));
            Progress.ConvertToCrystals(PriceCurrency.Gold, 100);
            Assert.Equal(1, Progress.CrystalsAmount);
            Assert.Equal(100, Progress.GoldAmount);

            // Gold stays at 100 after the second conversion, and removing 5 crystals from at most
            // 1 bottoms out at zero instead of going negative.
            Progress.ConvertToCrystals(PriceCurrency.Gold, 39);
            Progress.RemoveCurrency(PriceCurrency.Crystals, 5);
            Assert.Equal(0, Progress.CrystalsAmount);
            Assert.Equal(100, Progress.GoldAmount);
        }

        [Fact]
        public void EnergyIsSpentClampedPricedAndRefilledWithFrameTime()
        {
            // From 5, removing 3 leaves 2. The removal of 10, which exceeds the stock, is ignored
            // rather than clamped.
            Progress.RemoveEnergy(3);
            Progress.RemoveEnergy(10);
            Assert.Equal(2, Progress.GetEnergy());
            // With 2 of 5 energy the refill price is 12.
            Assert.Equal(12, Progress.GetPriceEnergy());

            // One unit comes back every 300 seconds of frame time. 299 seconds are not enough; the
            // 300th second adds the unit and restarts the countdown at a full 300.
            EngineLoop.Step(299f);
            Assert.Equal(2, Progress.GetEnergy());
            EngineLoop.Step(1f);
            Assert.Equal(3, Progress.GetEnergy());
            Assert.Equal(300f, Progress.GetEnergyLeftTime());

            // Adding past the maximum stops there, and a full refill restores 5 from 1.
            Progress.AddEnergy(10);
            Assert.True(Progress.EnergyIsMax());
            Progress.RemoveEnergy(4);
            Progress.RefillEnergyToFull();
            Assert.Equal(5, Progress.GetEnergy());
        }

        /// <summary>
        /// Offline refill from 2 energy with a 300-second period. Closing for 100 seconds leaves
        /// 200 on the timer. 400 seconds give one unit and 200 left, and 700 give two units and 200
        /// left. 1000 seconds fill energy to 5, and the timer shows a full 300 again.
        /// </summary>
        [Theory]
        [InlineData(100, 2, 200)]
        [InlineData(400, 3, 200)]
        [InlineData(700, 4, 200)]
        [InlineData(1000, 5, 300)]
        public void EnergyRefillsForTheTimeTheGameWasClosed(int secondsClosed, int energy, float leftTime)
        {
            Progress.RemoveEnergy(3);
            Restart(secondsClosed);

            Assert.Equal(energy, Progress.GetEnergy());
            Assert.InRange(Progress.GetEnergyLeftTime(), leftTime - 2f, leftTime);
        }

        [Fact]
        public void AGameEndedWhilePausedCountsTheClosedTimeOnce()
        {
            // Restart already applies 100 closed seconds and the pause then saves again.
            // Rebuilding from that save must not count the same 100 seconds twice, so energy stays
            // at 2 with about 200 seconds left.
            Progress.RemoveEnergy(3);
            Restart(100);
            Progress.gameObject.SendMessage("OnApplicationPause", true);
            EngineLoop.Clear();
            Scene = BattleScene.Build();

            Assert.Equal(2, Progress.GetEnergy());
            Assert.InRange(Progress.GetEnergyLeftTime(), 198f, 200f);
        }

        [Fact]
        public void TanksAreUnlockedColouredAndLevelledByTheirUpgradeTimers()
        {
            var levels = 0;
            Progress.OnChangeTankLevel += level => levels = level;

            Progress.UnlockTank(1);
            // With tank 1 selected, GetTankLevel without an index follows that tank's timer below.
            Progress.SelectedTank = 1;
            Progress.UnlockTankColor(3);
            Progress.SetTankColor(3);
            Assert.True(Progress.IsTankUnlocked(1));
            Assert.True(Progress.IsTankColorUnlocked(3));
            Assert.Equal(3, Progress.SelectedTankColor);

            // With 600 seconds left the speed-up costs 5. The level rises only once the full 600
            // seconds pass; at that point the event reports level 1 and grading ends.
            Progress.StartUpgradeTank(1, 600f);
            Assert.True(Progress.IsTankGrading());
            Assert.Equal(5, Progress.GetCostTankSpeedUp(1));
            EngineLoop.Step(599f);
            Assert.Equal(0, Progress.GetTankLevel());
            EngineLoop.Step(1f);
            Assert.Equal(1, Progress.GetTankLevel());
            Assert.Equal(1, levels);
            Assert.False(Progress.IsTankGrading());
        }

        [Fact]
        public void UpgradeTimersOfTanksAndBoostersRunWhileTheGameIsClosed()
        {
            // 600 closed seconds outlast the tank's 500-second timer, so it finishes at level 1
            // with nothing left. They cover only part of the booster's 900 seconds, leaving it at
            // level 0 with about 300 to go.
            Progress.StartUpgradeTank(0, 500f);
            Progress.StartUpgradeBooster(WeaponType.Rocket, 900f);
            Restart(600);

            Assert.Equal(1, Progress.GetTankLevel(0));
            Assert.Equal(0f, Progress.GetTankTimeLeft(0));
            Assert.Equal(0, Progress.GetBoosterLevel(WeaponType.Rocket));
            Assert.InRange(Progress.GetBoosterTimeLeft(WeaponType.Rocket), 298f, 300f);
        }

        [Fact]
        public void TankStatsGrowWithTheLevel()
        {
            var light = TanksLibrary.Instance.Definitions[0];

            // At level 1, 150 shots per minute equals 60 seconds divided by the 0.4-second shot
            // delay.
            Assert.Equal(110, light.GetHealthForLevel(1));
            Assert.Equal(12, light.GetDamageForLevel(1));
            Assert.Equal(0.4f, light.GetShotDelayForLevel(1), 4);
            Assert.Equal(150f, light.GetRateOfRireInMinute(1), 2);
            Assert.Equal(30f, light.GetAdditionalRateOfRireInMinute(1), 2);
        }

        [Fact]
        public void DecorationsAndTheirColoursAreUnlockedAndAMaterialSelected()
        {
            // Unlocking the same colour twice is harmless, passing false locks it again, and a
            // decoration with no selection reports -1.
            Progress.SetDecorationUnlocked(1);
            Progress.SetDecorationColourUnlocked(1, 2);
            Progress.SetDecorationColourUnlocked(1, 2);
            Assert.True(Progress.IsDecorationUnlocked(1));
            Assert.True(Progress.IsColourUnlockedForDecoration(1, 2));

            Progress.SetDecorationColourUnlocked(1, 2, false);
            Assert.False(Progress.IsColourUnlockedForDecoration(1, 2));

            Progress.SetSelectedMaterialForDecoration(1, 2);
            Assert.Equal(2, Progress.GetSelectedMaterialForDecoration(1));
            Assert.Equal(-1, Progress.GetSelectedMaterialForDecoration(5));
        }

        [Fact]
        public void BoostersStartFromTheLibraryAndAreAddedRemovedAndUpgraded()
        {
            // Starting stocks come from the library: 10 first aid and 20 rockets.
            Assert.Equal(10, Progress.GetAmountBooster(WeaponType.FirstAid));
            Assert.Equal(20, Progress.GetAmountBooster(WeaponType.Rocket));

            Progress.AddBooster(WeaponType.Rocket, 5);
            // Removing 30 from 25 is ignored, unlike gold, which clamps. Removing exactly 25
            // empties the stock.
            Progress.RemoveBooster(WeaponType.Rocket, 30);
            Assert.Equal(25, Progress.GetAmountBooster(WeaponType.Rocket));
            Progress.RemoveBooster(WeaponType.Rocket, 25);
            Assert.Equal(0, Progress.GetAmountBooster(WeaponType.Rocket));

            // A 240-second upgrade costs 2 to speed up, and a single 240-second step completes it
            // at level 1.
            Progress.StartUpgradeBooster(WeaponType.FirstAid, 240f);
            Assert.True(Progress.IsBoosterGrading(WeaponType.FirstAid));
            Assert.Equal(2, Progress.GetCostBoosterSpeedUp(WeaponType.FirstAid));
            EngineLoop.Step(240f);
            Assert.Equal(1, Progress.GetBoosterLevel(WeaponType.FirstAid));
            Assert.False(Progress.IsBoosterGrading(WeaponType.FirstAid));

            // Setting a level changes only that booster type.
            Progress.SetBoosterLevel(WeaponType.Rocket, 3);
            Assert.Equal(3, Progress.GetBoosterLevel(WeaponType.Rocket));
            Assert.Equal(1, Progress.GetBoosterLevel(WeaponType.FirstAid));
        }

        [Fact]
        public void ExperienceCarriesOverToTheNextLevelWithItsRewards()
        {
            // Energy is lowered first so the later level-up can be seen refilling it.
            Progress.RemoveEnergy(3);
            Progress.AddExperience(90);
            Assert.Equal(0, Progress.GetPlayerLevel());

            // 120 experience against a 100 threshold gives level 1 with 20 carried over and a 50
            // gold reward. The level-up dialog flag stays false until it is set.
            Progress.AddExperience(30);
            Assert.Equal(1, Progress.GetPlayerLevel());
            Assert.Equal(20, Progress.GetExperience());
            Assert.Equal(50, Progress.GoldAmount);
            Assert.False(Progress.IsPlayerLevelUpShowing());
            Progress.SetPlayerLevelUpDIalogIsShowing();
            Assert.True(Progress.IsPlayerLevelUpShowing());

            // Experience also works as a currency. 20 plus 200 reaches level 2 with 20 left, so
            // level 1 needs 200; this level grants 5 crystals and fills energy.
            Progress.AddCurrency(PriceCurrency.Exp, 200);
            Assert.Equal(2, Progress.GetPlayerLevel());
            Assert.Equal(20, Progress.GetExperience());
            Assert.Equal(5, Progress.CrystalsAmount);
            Assert.True(Progress.EnergyIsMax());
        }

        [Fact]
        public void StarterPackCountsDownFrom48HoursStartsAgainAndKeepsThePurchase()
        {
            // The offer lasts 48 hours, or 172800 seconds, so 172700 remain after 100 seconds.
            // Running those out plus one more second starts a new period that is already one
            // second in.
            EngineLoop.Step(100f);
            Assert.Equal(172700f, Progress.GetStarterPackTime());
            EngineLoop.Step(172700f);
            EngineLoop.Step(1f);
            Assert.Equal(172799f, Progress.GetStarterPackTime());

            // The purchase survives the restart.
            Progress.BouthStarterPack();
            Restart();
            Assert.True(Progress.StarterPackIsBouth());
        }
    }
}
