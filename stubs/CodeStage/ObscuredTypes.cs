// Stand-in for the anti-cheat obscured types: each keeps its value mixed with a random key, and goes through JsonUtility as its key and hidden value.
using System;
using System.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This stub only mixes the value with a key; the real type also keeps a fake copy to detect
    /// cheating.
    /// </summary>
    public struct ObscuredInt
    {
        [SerializeField]
        private int currentCryptoKey;
        [SerializeField]
        private int hiddenValue;

        public static implicit operator ObscuredInt(int value)
        {
            var key = Random.Shared.Next();
            return new ObscuredInt { currentCryptoKey = key, hiddenValue = value ^ key };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.hiddenValue ^ value.currentCryptoKey;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }
    }

    public struct ObscuredFloat
    {
        [SerializeField]
        private int currentCryptoKey;
        [SerializeField]
        private int hiddenValue;

        public static implicit operator ObscuredFloat(float value)
        {
            var key = Random.Shared.Next();
            return new ObscuredFloat { currentCryptoKey = key, hiddenValue = BitConverter.SingleToInt32Bits(value) ^ key };
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return BitConverter.Int32BitsToSingle(value.hiddenValue ^ value.currentCryptoKey);
        }

        public override string ToString()
        {
            return ((float)this).ToString();
        }
    }

    public class ObscuredString
    {
        [SerializeField]
        private int currentCryptoKey;
        [SerializeField]
        private int[] hiddenValue;

        public static implicit operator ObscuredString(string value)
        {
            if (value == null)
                return null;
            var key = Random.Shared.Next();
            return new ObscuredString { currentCryptoKey = key, hiddenValue = value.Select(c => c ^ key).ToArray() };
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : new string(value.hiddenValue.Select(c => (char)(c ^ value.currentCryptoKey)).ToArray());
        }

        public override string ToString()
        {
            return this;
        }
    }
}
