/*
 * A scene singleton that returns the extra-large explosion object set on it, as it is.
 */
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class ThemedLibrary : Singleton<ThemedLibrary>
    {
        public GameObject ExtraLargeExplosion;

        public GameObject GetExtraLargeExplosion()
        {
            return ExtraLargeExplosion;
        }
    }
}
