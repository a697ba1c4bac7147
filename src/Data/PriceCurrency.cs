/*
 * The currencies a price or reward can use; Gold is zero.
 */
namespace Assets.Scripts.Data
{
    public enum PriceCurrency
    {
        Gold,
        Crystals,
        Energy,
        Exp
    }
}
