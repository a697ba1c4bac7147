/*
 * Drives BattleScene frame by frame with synthetic touches to check turret turning, tap firing and
 * the tutorial text. It also checks where input is blocked. The expected values use 960, 540 as
 * the screen centre and 1080 pixels as the height scale.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TouchInputTests : SceneTest
    {
        private float TurretAngle => Scene.Player.Turret.rotation.eulerAngles.y;

        private static void Drag(float upwards)
        {
            // The touch starts at x 1800, inside the right quarter where drags turn the turret.
            BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Began, position = new Vector2(1800, 400) });
            BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Moved, position = new Vector2(1800, 400 + upwards), deltaPosition = new Vector2(0, upwards) });
            BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Ended, position = new Vector2(1800, 400 + upwards) });
        }

        private static void Tap(Vector2 position)
        {
            BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Began, position = position });
            // A tap here ends in Canceled rather than Ended, followed by one frame with no touch.
            BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Canceled, position = position });
            BattleScene.Play(0.02f);
        }

        [Fact]
        public void DragInTheRightQuarterTurnsTheTurretAndCompletesTheRotateStep()
        {
            EngineLoop.Step(0.02f);
            Assert.Equal("Drag on the right to turn the turret", Scene.TutorialText.text);

            Drag(240);

            // A 240-pixel upward drag at the default 180 degrees per 1080 pixels turns the turret
            // by 40 degrees, to a yaw of 320.
            Assert.Equal(360f - 240f * 180f / 1080f, TurretAngle, 3);
            Assert.Equal("Tap the ground to fire", Scene.TutorialText.text);
        }

        [Fact]
        public void DragUsesTheSavedRotationSpeed()
        {
            // The speed is read back from the save after the restart, halving the turn to 20
            // degrees.
            Progress.SetTurrentRotationSpeed(90f);
            Restart();

            Drag(240);

            Assert.Equal(360f - 240f * 90f / 1080f, TurretAngle, 3);
        }

        [Fact]
        public void CancelledTapFiresAtTheGroundCompletesTheTutorialAndTheNextRunStartsComplete()
        {
            Drag(240);
            Tap(new Vector2(1200, 800));

            // Screen offsets from the centre map to the ground at 10 units per 540 pixels, so
            // (240, 260) pixels become about (4.44, 0, 4.81).
            var ground = new Vector3((1200 - 960) * 10f / 540f, 0, (800 - 540) * 10f / 540f);
            var bullet = Object.FindObjectsOfType<Bullet>().Single();
            Assert.Equal(Scene.Player.Turret.position.y, bullet.transform.position.y);
            Assert.Equal(Quaternion.LookRotation(ground - Scene.Player.Turret.position).eulerAngles.y, TurretAngle, 3);
            Assert.Equal(TurretAngle, bullet.transform.rotation.eulerAngles.y, 3);
            // Firing completes the tutorial, and the blank text after Restart shows that
            // completion is saved.
            Assert.Equal("", Scene.TutorialText.text);

            Restart();
            EngineLoop.Step(0.02f);
            Assert.Equal("", Scene.TutorialText.text);
        }

        [Fact]
        public void TapBegunOverUiDoesNotFire()
        {
            // A tap near the top-left corner begins over UI, so there is no firing or aiming.
            Tap(new Vector2(100, 950));

            Assert.Empty(Object.FindObjectsOfType<Bullet>());
            Assert.Equal(0f, TurretAngle);
        }

        [Fact]
        public void GameOverStopsTheInput()
        {
            // Game over blocks both dragging and tapping.
            Scene.GameManager.GameOver = true;

            Drag(240);
            Tap(new Vector2(1200, 800));

            Assert.Equal(0f, TurretAngle);
            Assert.Empty(Object.FindObjectsOfType<Bullet>());
        }
    }
}
