/*
 * Base for a world-space selector that appears on request and hides itself on the next tap
 * anywhere. Awake caches the object's transform and 2D collider, and Start subscribes to
 * InputManager touches and starts hidden. A tap that lands on the collider and is not yet consumed
 * runs the subclass's ActionPerformed and marks the event consumed.
 */
using UnityEngine;

public abstract class Selector : MonoBehaviour
{
    protected GameObject selector;
    protected Transform selectorTransform;
    protected Collider2D selectorCollider;

    private void Awake()
    {
        selector = gameObject;
        selectorTransform = GetComponent<Transform>();
        selectorCollider = GetComponent<Collider2D>();
    }

    private void Start()
    {
        InputManager.Instance.AddTouchBeganHandler(OnTap);
        selector.SetActive(false);
    }
    internal int Col
    {
        get;
        set;
    }
    internal Vector2 Position
    {
        get
        {
            Vector3 vec = selectorTransform.position;
            return new Vector2(vec.x, vec.y);
        }
        set
        {
            // z is always set to 0, whatever the previous depth.
            selectorTransform.position = new Vector3(value.x,value.y,0);
        }
    }

    private bool Contains(Vector2 pos)
    {
        return selectorCollider.OverlapPoint(pos);
    }

    private void OnTap(TouchEvent ev)
    {
        // An inactive selector ignores taps; an active one closes on any tap, inside or outside,
        // and also closes the class info box and the notification.
        if (selector.activeSelf){
            if (!ev.Consumed && Contains(ev.WorldPos))
            {
                ActionPerformed();
                // Consuming the event stops later handlers from acting on the same tap.
                ev.Consumed = true;
            }
            PlayUIManager.Instance.CloseBoxClassInfo();
            NotificationBox.Instance.Hide();
            selector.SetActive(false);
        }
    }
    internal void Show()
    {
        selector.SetActive(true);
    }

    protected abstract void ActionPerformed();
}
