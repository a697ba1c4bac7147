using System.Collections;
using Assets.Scripts.Data;
using Tanks.Effects;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.TriggerObjects.ExplosionObjects
{
    /// <summary>
    /// Explodes after a delay and damages Players inside ExplosionRadius according to distance.
    /// Damage is dealt only on the master client.
    /// </summary>
    public class ExplosionObject : TriggerObject
    {
        public int Health = 1;
        public int ExplosionDamage;                     // Maximum amount of damage done by the explosion.
        public float ExplosionRadius;                   // The distance away from the explosion that will be affected.
        public LayerMask PhysicsMask;                       // Used to filter what the explosion affects, this should be set to "Players".
        public DamageOutlineFlash DamageOutline;
        protected bool IsExploded;

        protected virtual void Explosion(float delay)
        {
            StartCoroutine(ExplosionDelay(delay));
        }

        private IEnumerator ExplosionDelay(float delay)
        {
            // The flash starts at once, so it shows during the whole delay before the blast.
            DamageOutline.StartDamageFlash();

            yield return new WaitForSeconds(delay);

            // Find all the colliders within the radius of the explosion.
            Collider[] cols = Physics.OverlapSphere(transform.position, ExplosionRadius, PhysicsMask);

            foreach (Collider col in cols)
            {
                // Find the object Actor script in order to access health.
                var go = col.gameObject;
                var target = go.GetComponent<Player>();

                if (target != null)
                {
                    // Calculate the direction from the explosion position to the tank.
                    Vector3 tankToTarget = go.transform.position - transform.position;
                    float explosionDistance = tankToTarget.magnitude;
                    // Linear falloff from the target's centre, full at the middle and zero at the
                    // radius. Radius 10 and distance 4 give 0.6, so 50 damage becomes 30. The
                    // clamp holds targets centred outside the radius at zero.
                    float relativeTankDistance = Mathf.Clamp01((ExplosionRadius - explosionDistance) / ExplosionRadius);

                    // The later cast to int truncates, so 29.7 becomes 29.
                    var damage = relativeTankDistance * ExplosionDamage;

                    // The amount of damage done is based on where the tank is in relation to the explosion.
                    if(PhotonNetwork.isMasterClient)
                        target.TakeDamage(null, (int)damage);
                }

            }

            // The visual effect spawns on every client, and only the damage is limited to the
            // master.
            PoolManager.Spawn(ThemedLibrary.Instance.GetExtraLargeExplosion(), transform.position, Quaternion.identity);

            StartCoroutine(Disable(0.1f));
        }

        protected IEnumerator Disable(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            gameObject.SetActive(false);
        }

        protected void TakeDamage()
        {
            // Only counts down and flashes. The caller decides when to explode by reading Health.
            Health--;
            DamageOutline.StartDamageFlash();
        }
    }
}
