/*
 * Checks that SpringDetachDecoration unparents the transforms listed in its private
 * m_DetachChildren field and measures the combined bounds of their enabled renderers. It also
 * checks that those transforms are destroyed together with the decoration.
 */
using System.Reflection;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SpringDetachDecorationTests : SceneTest
    {
        private static MeshRenderer AddRenderer(Transform parent, Vector3 center)
        {
            var renderer = new GameObject("Mesh").AddComponent<MeshRenderer>();
            renderer.transform.parent = parent;
            renderer.bounds = new Bounds(center, new Vector3(2, 2, 2));
            return renderer;
        }

        [Fact]
        public void ChildrenAreDetachedMeasuredAndDestroyedWithTheDecoration()
        {
            var decoration = new GameObject("Decoration");
            decoration.SetActive(false);
            var spring = decoration.AddComponent<SpringDetachDecoration>();
            var first = new GameObject("First").transform;
            var second = new GameObject("Second").transform;
            first.parent = decoration.transform;
            second.parent = decoration.transform;
            // The private list is set through reflection while the object is inactive, before it
            // is activated.
            typeof(SpringDetachDecoration).GetField("m_DetachChildren", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(spring, new[] { first, second });
            decoration.SetActive(true);

            var firstRenderer = AddRenderer(first, Vector3.zero);
            var secondRenderer = AddRenderer(second, new Vector3(5, 0, 0));
            // A disabled renderer at x 50 and a renderer on an inactive object at x -50 must not
            // widen the bounds.
            AddRenderer(second, new Vector3(50, 0, 0)).enabled = false;
            AddRenderer(second, new Vector3(-50, 0, 0)).gameObject.SetActive(false);
            EngineLoop.Step(0.02f);

            Assert.Null(first.parent);
            Assert.Null(second.parent);
            // The union of the two 2-unit boxes centred at 0 and at x 5 runs from -1 to 6 on x and
            // from -1 to 1 on the other axes.
            var bounds = spring.GetDetachedChildBounds().Value;
            Assert.Equal(new Vector3(-1, -1, -1), bounds.min);
            Assert.Equal(new Vector3(6, 1, 1), bounds.max);

            firstRenderer.enabled = false;
            secondRenderer.enabled = false;
            // With no enabled renderer left, the bounds are null.
            Assert.Null(spring.GetDetachedChildBounds());

            Object.Destroy(decoration);
            // Unity's bool conversion is false for destroyed objects, so the detached children
            // were destroyed with the decoration.
            Assert.False(first.gameObject);
            Assert.False(second.gameObject);
        }
    }
}
