/*
 * At Start, spawns each powerup prefab through PoolManager at the spawn point with the same index,
 * then gives each spawned Powerup the spawner and that index. DespawnPowerup sends the index by
 * RPC to all targets, and each one despawns the instance it spawned at that index.
 */
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Powerups
{
    /// <summary>
    /// Spawns each powerup prefab at its spawn point, and despawns a collected one on every client.
    /// </summary>
    public class PowerupSpawner : Photon.PunBehaviour
    {
        public Powerup[] Powerups;
        public Transform[] SpawnPoints;

        private Powerup[] _spawned;

        private void Start()
        {
            _spawned = new Powerup[Powerups.Length];
            for (var i = 0; i < Powerups.Length; i++)
            {
                var obj = PoolManager.Spawn(Powerups[i].gameObject, SpawnPoints[i].position, Quaternion.identity);
                _spawned[i] = obj.GetComponent<Powerup>();
                _spawned[i].Init(this, i);
            }
        }

        public void DespawnPowerup(byte id)
        {
            photonView.RPC("RpcDespawnPowerup", PhotonTargets.All, id);
        }

        [PunRPC]
        private void RpcDespawnPowerup(byte id)
        {
            // The id is an index from Start, so it must be below Powerups.Length.
            _spawned[id].Despawn();
        }
    }
}
