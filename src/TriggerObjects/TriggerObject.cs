/*
 * Passes trigger entries to the overridable Trigger only on the master client, so a subclass's
 * reaction runs on a single client.
 */
using UnityEngine;

namespace Assets.Scripts.TriggerObjects
{
    public class TriggerObject : Photon.PunBehaviour
    {
        private void OnTriggerEnter(Collider col)
        {
            if(!PhotonNetwork.isMasterClient)
                return;

            Trigger(col);
        }

        protected virtual void Trigger(Collider col)
        {
        }
    }
}
