using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Powerups
{
	public class Powerup : MonoBehaviour
	{
	    public AudioSource Audio;
        public AudioClip UseClip;

		// Effect played when the actor collects the powerup
		public GameObject CollectionEffect;

		// Unique ID for this powerup
		public int ID { get; private set; }

		private PowerupSpawner _spawner;
	    private GameManager _gameManager;

		// Called by the spawn pool, links in the powerup spawner and sets the unique ID
		public void Init(PowerupSpawner spawner, int id)
		{
			_spawner = spawner;
			ID = id;

		    _gameManager = GameManager.GetInstance();
		}

		// Called when the actor enter the collision trigger, if we are master client, apply it
		private void OnTriggerEnter (Collider col)
		{
			var player = col.gameObject.GetComponent<Player>();

			if (player == null)
				return;

			// Only the master client applies the effect and despawns the pickup, so other clients
			// never grant it themselves.
			if (PhotonNetwork.isMasterClient && CanApply(player))
			{
				// Apply powerup effect
				Apply(player);
				// The spawner takes the ID as a byte, so IDs must stay within 0 to 255.
				_spawner.DespawnPowerup((byte)ID);
			}
		}

		// Despawn this powerup
		public void Despawn()
		{
			// Spawn the collection effect
			if (CollectionEffect != null)
				PoolManager.Spawn(CollectionEffect, transform.position + Vector3.up, Quaternion.LookRotation(Vector3.up));
			// Despawn this powerup
			PoolManager.Despawn(gameObject);
		}

		// Apply function, must be overwritten
		public virtual void Apply(Player p)
		{
		}

		// Whether the powerup can be applied
		public virtual bool CanApply(Player p)
		{
			// The base type never applies, so subclasses must override both CanApply and Apply.
			return false;
		}

        private void Update()
	    {
	        // Once the game is over, the audio is stopped a single time, and clearing _gameManager
	        // makes later frames skip this.
	        if (!PhotonNetwork.connected || _gameManager == null || !_gameManager.IsGameOver() || Audio == null) return;
            Audio.Stop();
            _gameManager = null;
	    }

        private void OnDespawn()
	    {
	        if (UseClip)
	        {
                AudioManager.Play3D(UseClip, transform.position, 0, 1);
            }
            // Cleared so a pooled instance that is reused only checks for game over again after
            // Init links the manager.
            _gameManager = null;
	    }

	}
}
