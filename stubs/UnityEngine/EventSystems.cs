// Stand-in for UnityEngine.EventSystems: a pointer is over UI when its touch lies in one of the screen rectangles the host lists as UI.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// The host's part: the screen rectangles covered by UI.
        /// </summary>
        public List<Rect> UiRects = new List<Rect>();

        public static EventSystem current => EngineLoop.Active<EventSystem>().FirstOrDefault();

        /// <summary>
        /// The pointer is the touch with this fingerId; -1 is the mouse.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId = -1)
        {
            for (var i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.fingerId == pointerId && UiRects.Any(rect => rect.Contains(touch.position)))
                    return true;
            }
            return false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.AddRange(UiRects.Where(rect => rect.Contains(eventData.position)).Select(rect => new RaycastResult()));
        }
    }
}
