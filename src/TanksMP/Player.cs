using UnityEngine;

namespace TanksMP
{
    public class Player : MonoBehaviour
    {
        public Transform Turret;
        public GameObject BulletPrefab;
        public int Health;
        public float NitroTime;
        [HideInInspector]
        public bool _isTurrentRotateHandle;

        private int _shield;
        private float _nitroTimeLeft;

        private void Update()
        {
            if (_nitroTimeLeft > 0)
            {
                _nitroTimeLeft -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Turns the turret to the angle about the vertical axis, and fires from it when shoot is set.
        /// </summary>
        public void RotateTurret(float angle, bool shoot)
        {
            Turret.rotation = Quaternion.Euler(0, angle, 0);
            if (shoot)
            {
                PoolManager.Spawn(BulletPrefab, Turret.position, Turret.rotation);
            }
        }

        /// <summary>
        /// Turns the turret to face the point and returns its angle.
        /// </summary>
        public float ShootToPoint(Vector3 point, bool shoot)
        {
            var angle = Quaternion.LookRotation(point - Turret.position).eulerAngles.y;
            RotateTurret(angle, shoot);
            return angle;
        }

        /// <summary>
        /// The shield takes the damage first, health the rest.
        /// </summary>
        public void TakeDamage(Player attacker, int amount)
        {
            var shieldDamage = Mathf.Min(_shield, amount);
            _shield -= shieldDamage;
            Health -= amount - shieldDamage;
        }

        /// <summary>
        /// The player holds its own shield.
        /// </summary>
        public Player GetView()
        {
            return this;
        }

        public void SetShield(int value)
        {
            _shield = value;
        }

        public int GetShield()
        {
            return _shield;
        }

        public void ActivateNitro()
        {
            _nitroTimeLeft = NitroTime;
        }

        public bool IsNitroActive()
        {
            return _nitroTimeLeft > 0;
        }
    }
}
