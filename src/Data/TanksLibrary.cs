using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The tank definitions, tank colours and decorations that the scene sets.
    /// </summary>
    public class TanksLibrary : Singleton<TanksLibrary>
    {
        public TankTypeDefinition[] Definitions;
        public Color[] Colors;
        public GameObject[] Decorations;

        public int GetNumberOfDefinitions()
        {
            return Definitions.Length;
        }

        public int GetNumberOfColors()
        {
            return Colors.Length;
        }

        public int GetNumberOfDecorations()
        {
            return Decorations.Length;
        }
    }
}
