// Stand-in for UnityEngine.UI: a text label that only keeps its text.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
