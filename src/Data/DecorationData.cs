/*
 * Serializable decoration state; the colour list starts empty rather than null, and the selected
 * index defaults to zero.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class DecorationData
    {
        public bool Unlocked;
        public List<int> AvailableColours = new List<int>();
        public int SelectedColourIndex;
    }
}
