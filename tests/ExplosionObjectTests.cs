using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ExplosionObjectTests : SceneTest
    {
        private Renderer Outline => Scene.Barrel.DamageOutline.OutlineRenderer;

        private static Collider NewShell()
        {
            var shell = new GameObject("Shell");
            shell.AddComponent<Bullet>();
            return shell.AddComponent<BoxCollider>();
        }

        private void Hit(Collider collider)
        {
            Scene.Barrel.gameObject.SendMessage("OnTriggerEnter", collider);
        }

        [Fact]
        public void SecondBulletHitExplodesTheBarrelDamagingPlayersInTheRadius()
        {
            var far = BattleScene.AddPlayer("Far", new Vector3(30, 0, 0));
            far.gameObject.SetActive(true);
            Scene.Player.SetShield(10);
            EngineLoop.Step(0.25f);

            Hit(NewShell());
            Assert.True(Outline.enabled);
            EngineLoop.Step(0.25f);
            Assert.False(Outline.enabled);
            Assert.True(Scene.Barrel.gameObject.activeInHierarchy);

            Hit(NewShell());
            EngineLoop.Step(0.25f);
            Assert.Equal(100, Scene.Player.Health);
            EngineLoop.Step(0.25f);

            Assert.Equal(0, Scene.Player.GetShield());
            Assert.Equal(80, Scene.Player.Health);
            Assert.Equal(100, far.Health);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "ExtraLargeExplosion");
            EngineLoop.Step(0.25f);
            Assert.False(Scene.Barrel.gameObject.activeInHierarchy);
        }

        [Fact]
        public void OnlyBulletsOnTheMasterClientCount()
        {
            Hit(Scene.Player.GetComponent<Collider>());
            PhotonNetwork.isMasterClient = false;
            Hit(NewShell());
            Hit(NewShell());

            Assert.Equal(2, Scene.Barrel.Health);
            Assert.False(Outline.enabled);
        }
    }
}
