/*
 * The tank kinds that a TankTypeDefinition names; Light is zero and Heavy is one.
 */
namespace TanksMP
{
    public enum TankType
    {
        Light,
        Heavy
    }
}
