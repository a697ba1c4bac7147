/*
 * A serializable local setting that holds only the turret rotation speed.
 */
using System;

namespace Assets.Scripts.Data.GameSettings
{
    [Serializable]
    public class LocalGameSettingsData
    {
        public float TurretRotationSpeed;
    }
}
