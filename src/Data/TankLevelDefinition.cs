using System;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// What a tank level adds to the base stats of its TankTypeDefinition.
    /// </summary>
    [Serializable]
    public class TankLevelDefinition
    {
        public int AdditionalHealth;
        public int AdditionalDamage;
        public float ReduceShotDelay;
    }
}
