/*
 * Touch button like PanelButton, but with a two-step confirm: once a listener is set, the first
 * successful tap runs Confirm, which switches to check-mark sprites, calls OnConfirm and arms the
 * real listeners, and the next tap runs them. OnAction always holds whatever the next successful
 * tap will run, either Confirm or the contents of OnRealAction, while the ori sprites keep the
 * base look to restore. A release that does not fire the action returns a confirmable button to
 * its unconfirmed state unless a linked GameButton is currently pressed. After the confirm step,
 * the linked GameButton's own action is triggered as well.
 */
using UnityEngine;

public class WindowGameButton
{
	private GameObject buttonObject;
	private BoxCollider2D buttonCollider;
	private SpriteRenderer buttonRenderer;

    /// <summary>
    /// Base sprites from the constructor or SetSprite; the two fields below hold the current
    /// sprites, which Confirm swaps for check marks.
    /// </summary>
    private Sprite oriTextureNormal;
    private Sprite oriTexturePressed;
	private Sprite textureNormal;
	private Sprite texturePressed;
    
    private bool clicked = false;
	private	bool enabled = false;
    /// <summary>
    /// confirmable routes taps through the confirm step; confirmed is true only after Confirm ran
    /// with an OnConfirm listener.
    /// </summary>
    private bool confirmable = false;
    private bool confirmed = false;

    private GameButton linkedButton;
    //--------------OnConfirm Event--------------//
    public event GameButton.OnActionEvent OnConfirm;
    //----------------OnAction Event----------//
    private event GameButton.OnActionEvent OnAction;
    //------------OnRealAction Event------------//
    private event GameButton.OnActionEvent OnRealAction;
    //------------------------------------------//

	public WindowGameButton(GameObject obj, Sprite texNormal, Sprite texPressed = null)
	{
		buttonObject = obj;
		buttonCollider = buttonObject.GetComponent<BoxCollider2D>();
		buttonRenderer = buttonObject.GetComponent<SpriteRenderer>();
		
		textureNormal = texNormal;
		if(texPressed != null)	texturePressed = texPressed;
		else					texturePressed = textureNormal;
		oriTextureNormal = textureNormal;
		oriTexturePressed = texturePressed;
		
		buttonRenderer.sprite = textureNormal;
        
		SetEnabled(true);
	}
	
	public WindowGameButton(GameObject obj) : this(obj,null,null) {}

    internal bool Clicked
    {
        get { return clicked; }
    }

	public void SetEnabled(bool enabled)
	{		
		// Unlike PanelButton, the object's active state changes only when the flag actually
		// changes.
		if(this.enabled != enabled)
        {
            SetTouchEnabled(enabled);
		    buttonObject.SetActive(enabled);

            if (!enabled)
            {
                // Disabling drops the OnConfirm listeners, so they must be set again after
                // re-enabling.
                OnConfirm = null;
            }
        }
	}
	
	private void OnTouchBegan(TouchEvent ev)
	{
		if(!enabled || !buttonObject.activeInHierarchy)	return;
		
		clicked = Contains(ev.WorldPos);
		if(clicked)	buttonRenderer.sprite = texturePressed;
		else		buttonRenderer.sprite = textureNormal;
	}
	
	private void OnTouchMoved(TouchEvent ev)
	{
		if(!enabled || !buttonObject.activeInHierarchy)	return;
		
		if(clicked)
		{
	        if(Contains(ev.WorldPos))		buttonRenderer.sprite = texturePressed;
			else                            buttonRenderer.sprite = textureNormal;
		}
	}
	
	private void OnTouchEnded(TouchEvent ev)
	{
		if(!enabled || !buttonObject.activeInHierarchy)	return;
		
		if(!ev.Consumed && clicked && Contains(ev.WorldPos) && OnAction != null)
		{
            Singleton<SoundManager>.Instance.PlaySFX("ButtonBordered");

            // Checked before invoking because Confirm reassigns OnAction; delegate equality
            // compares the target instance and the method, so this is true only when Confirm alone
            // is the pending step.
            bool confirm = OnAction == Confirm;

			ev.Consumed = true;
            OnAction();
   
            // The linked button is triggered only on the confirm step, not when the real action
            // runs.
            if(linkedButton != null && confirm)
            {
                linkedButton.DoAction();
            }
		}
        else if (confirmable)
        {
            // While the linked button is held, this button stays armed instead of being reset.
            if (linkedButton == null || !linkedButton.Clicked)
            {
                OnAction = Confirm;

                textureNormal = oriTextureNormal;
                texturePressed = oriTexturePressed;

                buttonRenderer.sprite = textureNormal;

                if (confirmed)
                {
                    confirmed = false;
                    // Closes the info box shown by the confirm step, subject to its JustShown
                    // check.
                    Singleton<PlayUIManager>.Instance.CloseBoxClassInfo();
                }
            }

        }
	}
    //---------------------------------Action Callback---------------------------------//
	
	public void SetActionListener(GameButton.OnActionEvent listener, GameButton.OnActionEvent onConfirmListener = null)
	{
        // A null listener leaves the button with no action and no confirm step.
        confirmable = listener != null;
        if (confirmable)
        {
		    // Each new listener starts at the confirm step, and OnRealAction is replaced rather
		    // than appended to.
		    OnAction = Confirm;
            OnConfirm = onConfirmListener;
        }
        else
        {
            OnAction = null;
            OnConfirm = null;
        }
		confirmed = false;
		OnRealAction = listener;
	}

    public void RemoveActionListener()
    {
        confirmable = false;
        OnAction = null;
        OnRealAction = null;
        confirmed = false;

        OnConfirm = null;
    }

    public void AddActionListener(GameButton.OnActionEvent listener)
    {
        // Appends to both the pending handler and the armed one, so the listener runs on the next
        // successful tap whichever step that is.
        OnAction += listener;
        OnRealAction += listener;
    }

    public void RemoveActionListener(GameButton.OnActionEvent listener)
    {
        OnAction -= listener;
        OnRealAction -= listener;
    }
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
        oriTextureNormal = normal;
        oriTexturePressed = pressed;

        textureNormal = oriTextureNormal;
        texturePressed = oriTexturePressed;

        buttonRenderer.sprite = oriTextureNormal;
	}

    public bool IsActive()
    {
        return buttonObject.activeSelf;
    }
	
    public bool Contains(Vector2 pos)
    {
        return buttonCollider.OverlapPoint(pos);
    }

    public void SetPressed(bool pressed)
	{
		if(pressed) buttonRenderer.sprite = texturePressed;
		else        buttonRenderer.sprite = textureNormal;

        SetTouchEnabled(!pressed);
	}
    //--------------------------------------------------------------------------------------//

    private void Confirm()
    {
        PlayUIManager playUI = Singleton<PlayUIManager>.Instance;

        textureNormal = playUI.GetSprite("btnCentang");
        texturePressed = playUI.GetSprite("btnCentangSelected");

        buttonRenderer.sprite = textureNormal;

        // From here on the next successful tap runs the real listeners.
        OnAction = OnRealAction;

        // confirmed is set only when an OnConfirm listener exists, so a later reset closes the
        // info box only in that case.
        if (OnConfirm != null)
        {
            confirmed = true;
            OnConfirm();
        }
    }

    internal void SetLink(GameButton b)
    {
        linkedButton = b;
    }

    /// <summary>
    /// Runs whichever step is pending, without the sound, collider or consumed checks that a touch
    /// goes through.
    /// </summary>
    internal void DoAction()
    {
        if (OnAction != null)
        {
            OnAction();
        }
    }

    /// <summary>
    /// Taps now go straight to the real listeners, and unfired releases no longer reset the button;
    /// the current sprites are left as they are.
    /// </summary>
    internal void RemoveConfirm()
    {
        confirmable = false;
        OnAction = OnRealAction;
    }

    internal void SetConfirm()
    {
        // With no real listener the button stays non-confirmable.
        if (OnRealAction != null)
        {
            confirmable = true;
            OnAction = Confirm;
        }
    }

    internal void ResetOnConfirm()
    {
        OnConfirm = null;
    }
}
