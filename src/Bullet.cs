using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// A shell fired by a tank. Objects that bullets hit tell them apart by this type.
    /// </summary>
    public class Bullet : MonoBehaviour
    {
    }
}
