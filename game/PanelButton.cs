/*
 * Turns a scene object with a 2D box collider and a sprite renderer into a touch button that swaps
 * between a normal and a pressed sprite. Enabling it registers three touch handlers with the
 * InputManager singleton. Touch-began records whether the touch started inside the collider,
 * touch-moved keeps the sprite in step while that touch drags, and touch-ended fires the OnAction
 * listeners only if the touch began and ended inside and no earlier handler consumed the event.
 * The same enabled flag guards both the handler registration and the handlers themselves.
 */
using UnityEngine;

public class PanelButton
{
	private GameObject buttonObject;
	private Transform buttonTransform;
	private BoxCollider2D buttonCollider;
	private SpriteRenderer buttonRenderer;
	
	private Sprite textureNormal;
	private Sprite texturePressed;
	
	/// <summary>
	/// True from a touch that began inside the collider until that touch ends.
	/// </summary>
	private bool clicked = false;
	/// <summary>
	/// Mirrors whether the touch handlers are currently registered with the InputManager.
	/// </summary>
	private	bool enabled = false;
	private bool confirm = false;
	
	public PanelButton(GameObject obj, Sprite texNormal, Sprite texPressed = null)
	{
		buttonObject = obj;
		buttonTransform = buttonObject.GetComponent<Transform>();
		buttonCollider = buttonObject.GetComponent<BoxCollider2D>();
		buttonRenderer = buttonObject.GetComponent<SpriteRenderer>();
		
		textureNormal = texNormal;
		// With no pressed sprite the normal one is reused, so pressing shows no visual change.
		if(texPressed != null)	texturePressed = texPressed;
		else					texturePressed = textureNormal;
		
		buttonRenderer.sprite = textureNormal;
		
		// The enabled flag starts false, so this call always registers the handlers and activates
		// the object.
		SetEnabled(true);
	}
	
    //-------------OnAction Event---------------//
	event GameButton.OnActionEvent OnAction;
    //------------------------------------------//
	
	public PanelButton(GameObject obj) : this(obj,null,null) {}

	public void SetEnabled(bool enabled)
	{		
		// Subscriptions change only when the state differs, but the object's active state is set
		// on every call, and disabling also hides it.
		if(this.enabled != enabled)	SetTouchEnabled(enabled);
		buttonObject.SetActive(enabled);
	}
	
	private void OnTouchBegan(TouchEvent ev)
	{
		// Touches are ignored while the object or any ancestor is inactive, even though the
		// handlers may still be registered.
		if(!enabled || !buttonObject.activeInHierarchy)	return;
		
		// Each new touch recomputes clicked, so a touch that starts outside clears an earlier
		// press.
		clicked = Contains(ev.WorldPos);
		if(clicked)	buttonRenderer.sprite = texturePressed;
		else		buttonRenderer.sprite = textureNormal;
	}
	
	private void OnTouchMoved(TouchEvent ev)
	{
		if(!enabled || !buttonObject.activeInHierarchy)	return;
		
		if(clicked)
		{
	        // Sliding off restores the normal sprite but keeps clicked true, so sliding back shows
	        // the pressed sprite again.
	        if(Contains(ev.WorldPos))		buttonRenderer.sprite = texturePressed;
			else                            buttonRenderer.sprite = textureNormal;
		}
	}
	
	private void OnTouchEnded(TouchEvent ev)
	{
		if(!enabled || !buttonObject.activeInHierarchy)	return;
		
		// Marking the event consumed before invoking means later handlers for the same release see
		// it as taken, so only one button acts per release.
		if(!ev.Consumed && clicked && Contains(ev.WorldPos) && OnAction != null)
		{
            Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");
			ev.Consumed = true;
			OnAction();
		}
		// The press state and sprite are reset on every release, whether or not the action fired.
		clicked = false;
		buttonRenderer.sprite = textureNormal;
	}
    //-------------Action Callback--------------//
	
	public void SetActionListener(GameButton.OnActionEvent listener)
	{
		// Replaces all existing listeners, whereas AddActionListener appends.
		OnAction = listener;
	}

    public void RemoveActionListener()
    {
        OnAction = null;
    }
	
	public void AddActionListener(GameButton.OnActionEvent listener)
	{
		OnAction += listener;
	}

    public void RemoveActionListener(GameButton.OnActionEvent listener)
    {
        OnAction -= listener;
    }

    //------------------------------------------//
	
    //-----------------------------------Setter-Getter--------------------------------------//
	public void SetTouchEnabled(bool enabled)
	{
		if(this.enabled == enabled)	return;
		this.enabled = enabled;
		
		if(enabled)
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
	
	public void SetSprite(Sprite normal, Sprite pressed)
	{
		textureNormal = normal;
		texturePressed = pressed;
		buttonRenderer.sprite = textureNormal;
	}

    public bool IsActive()
    {
        return buttonObject.activeSelf;
    }
	
	public bool Enabled	{	get { return enabled; }		}
	
	public bool Contains(Vector2 pos)
	{
        return buttonCollider.OverlapPoint(pos);
	}

	/// <summary>
	/// Pressed shows the pressed sprite and unregisters the touch handlers, so the button stays
	/// visibly held and cannot be tapped until SetPressed(false).
	/// </summary>
	public void SetPressed(bool pressed)
	{
		if(pressed) buttonRenderer.sprite = texturePressed;
		else        buttonRenderer.sprite = textureNormal;

        SetTouchEnabled(!pressed);
	}

    public Transform GetTransform(){ return buttonTransform; }
    public SpriteRenderer GetRenderer() { return buttonRenderer; }
	
	public void Click()
	{
		// Invokes the listeners directly, without the sound, collider or consumed checks that a
		// touch goes through.
		if(OnAction != null)	OnAction();
	}

    //-----------------------------------------------------------------------------------//
}
