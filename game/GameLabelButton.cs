/*
 * Pairs a button GameObject's "Label" child text with a WindowGameButton built on the same object.
 * Most methods pass straight through to that button, while text, position and visibility go to the
 * label. The label is drawn at its button's sorting order.
 */
using UnityEngine;

public class GameLabelButton
{
	private GameObject labelObject;
	private Transform labelTransform;
	private TextMesh labelText;
	
	private WindowGameButton button;
	
	private bool enabled;
	
	public GameLabelButton(GameObject obj, Sprite texNormal, Sprite texPressed = null)
	{
        Transform transform = obj.GetComponent<Transform>();
		labelObject = transform.Find("Label").gameObject;
		labelTransform = labelObject.GetComponent<Transform>();
        // The label takes the button sprite's sorting order, so the two draw on the same layer.
        labelObject.GetComponent<Renderer>().sortingOrder = obj.GetComponent<SpriteRenderer>().sortingOrder;
		labelText = labelObject.GetComponent<TextMesh>();

		button = new WindowGameButton(obj, texNormal, texPressed);
	}
	public GameLabelButton(GameObject obj):this(obj,null,null)
	{
	}
	
	/// <summary>
	/// Enabling is checked against the label's own active state. When that differs, the button and
	/// the label are switched together.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
        if (IsActive() != enabled)
        {
            button.SetEnabled(enabled);
            labelObject.SetActive(enabled);
        }
	}

	/// <summary>
	/// onConfirmListener is optional and is passed to the wrapped button with the main listener.
	/// </summary>
	internal void SetActionListener(GameButton.OnActionEvent listener, GameButton.OnActionEvent onConfirmListener = null)
	{
		button.SetActionListener(listener, onConfirmListener);
	}
	
	internal void RemoveActionListener()
	{
		button.RemoveActionListener();
	}
	
	internal void SetSprite(Sprite normal, Sprite pressed)
	{
		button.SetSprite(normal, pressed);
	}
	
	internal void SetText(string s)
	{
		labelText.text = s;
	}
	
	/// <summary>
	/// Moves only the label; the button object stays where it is.
	/// </summary>
	internal Vector3 Position
	{
		set
		{
			labelTransform.position = value;
		}
	}

	internal void SetLink(GameButton b)
	{
		button.SetLink(b);
	}
	
	internal void RemoveConfirm()
	{
		button.RemoveConfirm();
	}
	
	internal void SetConfirm()
	{
		button.SetConfirm();
	}
	
	internal void ResetOnConfirm()
	{
		button.ResetOnConfirm();
	}
	
	internal bool IsActive()
	{
		return labelObject.activeSelf;
	}
	
	internal WindowGameButton GetButton()
	{
		return button;
	}
}
