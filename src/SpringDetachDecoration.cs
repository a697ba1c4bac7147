using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Frees the listed children from this transform at start, yet still destroys them when this
    /// object is destroyed.
    /// </summary>
    public class SpringDetachDecoration : MonoBehaviour
    {
        [SerializeField]
        protected Transform[] m_DetachChildren;     // The children that are to be removed from our transform to allow our
                                                    // transform to be destroyed but not the child.

        protected virtual void Start()
        {
            // Remove any children from our transform, so that if the GameObject gets destroyed, the child objects will not.
            for (int i = 0; i < m_DetachChildren.Length; ++i)
            {
                Transform detachChild = m_DetachChildren[i];

                if (detachChild != null)
                {
                    // Once unparented, a child no longer follows this transform, and the array is
                    // the only remaining link to it.
                    detachChild.parent = null;
                }
            }
        }

        protected virtual void OnDestroy()
        {
            // Destroy The Children Objects.
            for (int i = 0; i < m_DetachChildren.Length; ++i)
            {
                Transform detachChild = m_DetachChildren[i];

                if (detachChild != null)
                {
                    // The children are no longer in this hierarchy, so they must be destroyed
                    // explicitly here.
                    Destroy( detachChild.gameObject );
                }
            }
        }

        /// <summary>
        /// Returns the combined bounds of enabled, active mesh renderers under the detached
        /// children, or null if none qualify or the array is empty.
        /// </summary>
        public Bounds? GetDetachedChildBounds()
        {
            Bounds? resultBounds = null;

            for (int i = 0; i < m_DetachChildren.Length; ++i)
            {
                Transform detachChild = m_DetachChildren[i];

                if (detachChild == null)
                {
                    continue;
                }

                var meshRenderers = detachChild.GetComponentsInChildren<MeshRenderer>();

                foreach (Renderer renderer in meshRenderers)
                {
                    if (renderer.enabled && renderer.gameObject.activeInHierarchy)
                    {
                        if (resultBounds != null)
                        {
                            // Bounds is a struct, so it is copied out, grown and stored back in
                            // the nullable.
                            Bounds newBounds = resultBounds.Value;
                            newBounds.Encapsulate( renderer.bounds );
                            resultBounds = newBounds;
                        }
                        else
                        {
                            resultBounds = renderer.bounds;
                        }
                    }
                }
            }

            return resultBounds;
        }
    }
}
