using System;
using System.IO;
using Assets.Scripts.Data;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from an empty engine, its own save folder and the battle scene of the start.
    /// </summary>
    public abstract class SceneTest
    {
        protected BattleScene Scene;

        protected SceneTest()
        {
            EngineLoop.Clear();
            PhotonNetwork.isMasterClient = true;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "TanksMP-tests", Guid.NewGuid().ToString());
            Scene = BattleScene.Build();
        }

        protected static ProgressManager Progress => ProgressManager.Instance;

        protected static string SavePath => Path.Combine(Application.persistentDataPath, "progress.dat");

        /// <summary>
        /// Closes the game (which saves), moves the save's logout time back by the seconds given, and starts again.
        /// </summary>
        protected void Restart(double secondsClosed = 0)
        {
            EngineLoop.Clear();
            var data = ReadSave();
            data.LogOutTime = DateTime.Now.AddSeconds(-secondsClosed).ToString();
            new EncryptedJsonSaver().Save(data);
            Scene = BattleScene.Build();
        }

        protected static ProgressData ReadSave()
        {
            var data = new ProgressData();
            new EncryptedJsonSaver().Load(data);
            return data;
        }
    }
}
