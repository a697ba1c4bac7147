namespace TanksMP
{
    /// <summary>
    /// The kinds of tank that the scene's definitions name.
    /// </summary>
    public enum TankType
    {
    }
}
