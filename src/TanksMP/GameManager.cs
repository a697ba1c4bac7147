/*
 * A scene singleton holding the game UI and a game-over flag; GetInstance and IsGameOver only
 * return them.
 */
using Assets.Scripts.Framework;

namespace TanksMP
{
    public class GameManager : Singleton<GameManager>
    {
        public UIGame ui;
        public bool GameOver;

        public static GameManager GetInstance()
        {
            return Instance;
        }

        public bool IsGameOver()
        {
            return GameOver;
        }
    }
}
