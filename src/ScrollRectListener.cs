/*
 * Passes the start of a drag on this object to the scroller delegate held in scrollDelegate.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class ScrollRectListener : MonoBehaviour, IBeginDragHandler
{
    public EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate2 scrollDelegate;

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollDelegate.OnBeginDrag(eventData);
    }
}
