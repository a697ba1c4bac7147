/*
 * A scene singleton holding the booster definitions; GetAllDefinitions returns that same array,
 * not a copy.
 */
using Assets.Scripts.Framework;

namespace Assets.Scripts.Data
{
    public class BoostersLibrary : Singleton<BoostersLibrary>
    {
        public BoosterDefinition[] Definitions;

        public BoosterDefinition[] GetAllDefinitions()
        {
            return Definitions;
        }
    }
}
