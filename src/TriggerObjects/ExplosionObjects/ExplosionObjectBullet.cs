/*
 * Explodes when struck by bullets. The master client's trigger counts hits through RPCs sent to
 * all clients, and the hit that finds Health at 1 or less explodes the object and disables it
 * everywhere.
 */
using UnityEngine;

namespace Assets.Scripts.TriggerObjects.ExplosionObjects
{
    public class ExplosionObjectBullet : ExplosionObject
    {
        protected override void Trigger(Collider col)
        {
            if(IsExploded)
                return;
            
            base.Trigger(col);

            var bullet = col.gameObject.GetComponent<Bullet>();

            if(bullet == null)
                return;
            if (Health > 1)
            {
                // Example: with Health 3, two hits drop it to 1 and the third explodes.
                photonView.RPC("RpcTakeDamage", PhotonTargets.AllViaServer);
                return;
            }

            IsExploded = true;
            photonView.RPC("RpcExplosion", PhotonTargets.AllViaServer);
            // Buffered, so clients that join later also see it disabled.
            photonView.RPC("RpcDisable", PhotonTargets.AllBufferedViaServer);
        }

        [PunRPC]
        private void RpcExplosion()
        {
            Explosion(0.5f);
        }

        [PunRPC]
        private void RpcTakeDamage()
        {
            TakeDamage();
        }

        [PunRPC]
        private void RpcDisable()
        {
            StartCoroutine(Disable(1f));
        }
    }
}
