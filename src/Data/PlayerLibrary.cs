using Assets.Scripts.Framework;

namespace Assets.Scripts.Data
{
    public class PlayerLibrary : Singleton<PlayerLibrary>
    {
        /// <summary>
        /// The level number is the index, as in TankTypeDefinition.Levels.
        /// </summary>
        public PlayerLevelDefinition[] Levels;

        public int GetExperienceForLevel(int level)
        {
            return GetDefinition(level).Experience;
        }

        public PlayerLevelDefinition GetDefinition(int level)
        {
            return Levels[level];
        }
    }
}
