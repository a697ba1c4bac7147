/*
 * The weapon kinds for boosters; FirstAid is zero and Rocket is one.
 */
namespace TanksMP
{
    public enum WeaponType
    {
        FirstAid,
        Rocket
    }
}
