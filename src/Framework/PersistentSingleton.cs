namespace Assets.Scripts.Framework
{
    /// <summary>
    /// A singleton that survives scene loads.
    /// </summary>
    public class PersistentSingleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }
    }
}
