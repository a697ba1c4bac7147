/*
 * Powerup that activates the player's nitro, and applies only while nitro is not already active.
 */
using UnityEngine;
using TanksMP;

namespace Assets.Scripts.Powerups
{
    public class NitroPowerup : Powerup
    {
        public override void Apply(Player p)
        {
            p.ActivateNitro();
        }

        public override bool CanApply(Player p)
        {
            return p.IsNitroActive() == false;
        }
    }
}
