using TanksMP;

namespace Assets.Scripts.Powerups
{
	public class ShieldPowerup : Powerup
	{
		// The amount to add for the player upon power up
		public int Amount;

		// Called when the player collects this power up
		public override void Apply(Player p)
		{
			var view = p.GetView();

			view.SetShield(Amount);
		}

		public override bool CanApply(Player p)
		{
			var view = p.GetView();
			var shield = view.GetShield();

			// Only taken once the shield is fully spent, because Apply sets the shield to Amount
			// rather than adding to it.
			if (shield > 0)
				return false;
			return true;
		}
	}
}
