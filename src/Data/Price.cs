/*
 * A serializable price: a currency and an integer cost in it.
 */
using System;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class Price
    {
        public PriceCurrency Currency;
        public int Cost;
    }
}
