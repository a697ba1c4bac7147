using System.Linq;
using Assets.Scripts.Powerups;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PowerupTests : SceneTest
    {
        private T Spawned<T>() where T : Powerup
        {
            return Object.FindObjectsOfType<T>().Single();
        }

        private void DriveInto(Powerup powerup)
        {
            powerup.gameObject.SendMessage("OnTriggerEnter", Scene.Player.GetComponent<Collider>());
        }

        [Fact]
        public void NitroPickupGivesNitroAndIsDespawnedWithItsEffectAndSound()
        {
            EngineLoop.Step(0.5f);
            var nitro = Spawned<NitroPowerup>();
            Assert.Equal(new Vector3(5, 0, 0), nitro.transform.position);

            DriveInto(nitro);

            Assert.True(Scene.Player.IsNitroActive());
            Assert.False(nitro.gameObject.activeInHierarchy);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "NitroCollected");
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == nitro.UseClip && s.isPlaying);
            EngineLoop.Step(2.5f);
            Assert.True(Scene.Player.IsNitroActive());
            EngineLoop.Step(0.5f);
            Assert.False(Scene.Player.IsNitroActive());
        }

        [Fact]
        public void ShieldPickupSetsTheShieldAndRefusedPickupsStayOnTheField()
        {
            EngineLoop.Step(0.5f);
            var nitro = Spawned<NitroPowerup>();
            var shield = Spawned<ShieldPowerup>();

            Scene.Player.ActivateNitro();
            Scene.Player.SetShield(5);
            DriveInto(nitro);
            DriveInto(shield);
            Assert.True(nitro.gameObject.activeInHierarchy);
            Assert.True(shield.gameObject.activeInHierarchy);
            Assert.Equal(5, Scene.Player.GetShield());

            Scene.Player.SetShield(0);
            PhotonNetwork.isMasterClient = false;
            DriveInto(shield);
            Assert.True(shield.gameObject.activeInHierarchy);

            PhotonNetwork.isMasterClient = true;
            DriveInto(shield);
            Assert.False(shield.gameObject.activeInHierarchy);
            Assert.Equal(20, Scene.Player.GetShield());
        }

        [Fact]
        public void GameOverStopsThePickupsAudio()
        {
            EngineLoop.Step(0.5f);
            var nitro = Spawned<NitroPowerup>();
            nitro.Audio.Play();

            Scene.GameManager.GameOver = true;
            EngineLoop.Step(0.5f);

            Assert.False(nitro.Audio.isPlaying);
        }
    }
}
