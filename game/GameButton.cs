/*
 * A sprite-backed button that takes its input from the InputManager touch began, moved and ended
 * handlers. Began marks it clicked if the touch is inside its collider, moved swaps between the
 * pressed and normal sprite, and ended fires OnAction if the touch ends inside and no other
 * handler has consumed it. With a listener set through SetActionListener it works in two steps:
 * the first tap runs Confirm, which shows a check mark and makes the real listener the action; the
 * second tap runs that listener. A touch ending elsewhere puts it back to the first step, unless a
 * linked button is being held.
 */
using UnityEngine;

public class GameButton
{
	public delegate void OnActionEvent();
	
	private GameObject buttonObject;
	private BoxCollider2D buttonCollider;
    private SpriteRenderer buttonRenderer;
    
	/// <summary>
	/// The ori sprites are the button's own look. textureNormal and texturePressed hold whatever is
	/// on screen now, which Confirm swaps for the check-mark sprites.
	/// </summary>
	private Sprite oriTextureNormal;
    private Sprite oriTexturePressed;
    private Sprite textureNormal;
    private Sprite texturePressed;

    private bool clicked;
    private bool enabled;
	
	/// <summary>
	/// True while the button uses the two-step confirm flow.
	/// </summary>
	private bool confirmable;
    
	public GameButton(GameObject obj, Sprite texNormal, Sprite texPressed = null)
	{		
		buttonObject = obj;
		buttonCollider = buttonObject.GetComponent<BoxCollider2D>();
        buttonRenderer = buttonObject.GetComponent<SpriteRenderer>();
        textureNormal = texNormal;

        if (texPressed != null)
        {
            texturePressed = texPressed;
        }
        else
        {
            texturePressed = textureNormal;
        }
        oriTextureNormal = textureNormal;
        oriTexturePressed = texturePressed;

        buttonRenderer.sprite = textureNormal;

		// enabled starts false, so this call registers the touch handlers and activates the
		// object.
		SetEnabled(true);
	}
    public GameButton(GameObject obj):this(obj,null,null)
    {
    }
	
	internal bool Clicked { get { return clicked; } }
	
	/// <summary>
	/// OnAction is what the next tap runs, either Confirm or the real listener. OnRealAction keeps
	/// the real listener so it can be restored.
	/// </summary>
	private event OnActionEvent OnAction;
	private event OnActionEvent OnRealAction;
    
	/// <summary>
	/// Does nothing if the state is unchanged. Otherwise it updates touch registration and object
	/// activity together.
	/// </summary>
	public void SetEnabled(bool enabled)
    {
        if (this.enabled != enabled)
        {
            SetTouchEnabled(enabled);
            buttonObject.SetActive(enabled);
        }
    }

    private void OnTouchBegan(TouchEvent ev)
    {
        if (!enabled || !buttonObject.activeInHierarchy) return;
        // Decides at touch start whether this touch belongs to the button. Moves and ends only
        // react when it does.
        clicked = Contains(ev.WorldPos);
        if (clicked)
        {
            buttonRenderer.sprite = texturePressed;
        }
        else
        {
            buttonRenderer.sprite = textureNormal;
        }
    }

    private void OnTouchMoved(TouchEvent ev)
    {
        if (!enabled || !buttonObject.activeInHierarchy) return;
        if (clicked)
        {
            if (Contains(ev.WorldPos))
            {
                buttonRenderer.sprite = texturePressed;
            }
            else
            {
                buttonRenderer.sprite = textureNormal;
            }
        }
    }
	
	private void OnTouchEnded(TouchEvent ev)
	{
		if (!enabled || !buttonObject.activeInHierarchy) return;
		if (!ev.Consumed && clicked && Contains(ev.WorldPos) && OnAction != null)
		{
            Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");

            // Delegate equality compares target and method, so this is true only when the pending
            // action is exactly this button's Confirm. It is read before OnAction() runs, because
            // Confirm replaces OnAction.
            bool confirmingTap = OnAction == new OnActionEvent(Confirm);
            // Consumed is set before the action runs, so other handlers on this touch skip it.
            ev.Consumed = true;
            OnAction();
            // On a confirming tap, the linked button also runs its DoAction.
            if (linkedButton != null && confirmingTap)
            {
                linkedButton.DoAction();
            }
		}
		else if (confirmable)
		{
			if (linkedButton == null || !linkedButton.Clicked)
			{
				OnAction = new OnActionEvent(Confirm);
                textureNormal = oriTextureNormal;
                texturePressed = oriTexturePressed;
                buttonRenderer.sprite = textureNormal;
			}
		}
	}
    
	/// <summary>
	/// A non-null listener turns on the confirm flow. The first tap then only confirms, and the
	/// listener runs on the second. Null clears all actions.
	/// </summary>
	public void SetActionListener(OnActionEvent listener)
	{
		confirmable = listener != null;
		if (confirmable)
		{
			OnAction = new OnActionEvent(Confirm);
		}
		else
		{
			OnAction = null;	
		}
		
		OnRealAction = listener;
	}
    
	public void RemoveActionListener()
	{
		confirmable = false;
		OnAction = null;
		OnRealAction = null;
	}
    
	/// <summary>
	/// Adds to both delegates. If OnAction was Confirm, it becomes a multicast, so the equality
	/// check in OnTouchEnded no longer sees a confirming tap.
	/// </summary>
	public void AddActionListener(OnActionEvent listener)
	{
        OnAction += listener;
		OnRealAction += listener;
	}
	
	public void RemoveActionListener(OnActionEvent listener)
	{
		OnAction -= listener;
		OnRealAction -= listener;
	}
    
    /// <summary>
    /// Adds or removes this button's three handlers on the InputManager. The guard keeps a handler
    /// from being added twice.
    /// </summary>
    public void SetTouchEnabled(bool enabled)
    {
        if (this.enabled == enabled) return;
        this.enabled = enabled;
        if (enabled)
        {
            Singleton<InputManager>.Instance.AddTouchBeganHandler(OnTouchBegan);
            Singleton<InputManager>.Instance.AddTouchMovedHandler(OnTouchMoved);
            Singleton<InputManager>.Instance.AddTouchEndedHandler(OnTouchEnded);
        }
        else
        {
            Singleton<InputManager>.Instance.RemoveTouchBeganHandler(OnTouchBegan);
            Singleton<InputManager>.Instance.RemoveTouchMovedHandler(OnTouchMoved);
            Singleton<InputManager>.Instance.RemoveTouchEndedHandler(OnTouchEnded);
        }
    }

    /// <summary>
    /// Replaces both the original and the current sprites, so any check mark showing is lost.
    /// </summary>
    public void SetSprite(Sprite normal, Sprite pressed)
    {
        oriTextureNormal = normal;
        oriTexturePressed = pressed;

        textureNormal = oriTextureNormal;
        texturePressed = oriTexturePressed;

        buttonRenderer.sprite = oriTextureNormal;
    }

    public bool IsActive()
    {
        return buttonObject.activeInHierarchy;
    }

    public bool Contains(Vector2 pos)
    {
        return buttonCollider.OverlapPoint(pos);
    }

	/// <summary>
	/// A pressed button shows its pressed sprite and stops taking touches until it is set unpressed
	/// again.
	/// </summary>
	public void SetPressed(bool pressed)
	{
		if (pressed)
		{
            buttonRenderer.sprite = texturePressed;
		}
		else
		{
            buttonRenderer.sprite = textureNormal;
		}
		
		SetTouchEnabled(!pressed);
	}

    /// <summary>
    /// First step of a confirm: shows the check-mark sprites from PlayUIManager and makes the real
    /// listener the next action.
    /// </summary>
    internal void Confirm()
    {
		var gMan = Singleton<PlayUIManager>.Instance;

        textureNormal = gMan.GetSprite("btnCentang");
        texturePressed = gMan.GetSprite("btnCentangSelected");
        buttonRenderer.sprite = textureNormal;
        OnAction = OnRealAction;
    }

    private WindowGameButton linkedButton;
    internal void SetLink(WindowGameButton b)
    {
        linkedButton = b;
    }
    /// <summary>
    /// Runs whatever is pending, Confirm or the real listener. Nothing happens if no action is set.
    /// </summary>
    internal void DoAction()
    {
        if (OnAction != null)
        {
            OnAction();
        }
    }
	/// <summary>
	/// Turns the confirm step off, so the next tap runs the real listener directly.
	/// </summary>
	internal void RemoveConfirm()
	{
		confirmable = false;
		OnAction = OnRealAction;
	}
	internal void SetConfirm()
	{
		// The confirm step is turned back on only if there is a real listener for it to lead to.
		if (OnRealAction != null)
		{
			confirmable = true;
			OnAction = new OnActionEvent(Confirm);
		}
	}
}
