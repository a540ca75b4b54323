/*
 * Builds a GameButton for each child named button0..buttonN-1, each with a darkening layer and a
 * countdown text that mark it as unavailable. Callers use an index to show, update or hide that
 * overlay. Whenever the ring is enabled, it pops in by scaling from 0 up past full size and
 * settling at 1.
 */
using UnityEngine;
using System.Collections;

public class ButtonRing : MonoBehaviour
{
	private Transform ringTransform;
	
	private GameButton[] buttons;
	private GameObject[] delayLayer;
    private GameObject[] delayTextObject;
	private TextMesh[] delayText;
	
	private void Awake()
	{
		ringTransform = GetComponent<Transform>();
		
		// The array size is the child count, so every child must be named "button" plus its index,
		// or Find returns null.
		buttons = new GameButton[ringTransform.childCount];
		delayLayer = new GameObject[buttons.Length];
		delayTextObject = new GameObject[buttons.Length];
		delayText = new TextMesh[delayTextObject.Length];
		
		for (int i = 0; i < buttons.Length; i++)
		{
			Transform bTrans = ringTransform.Find("button" + i);
			GameObject go = bTrans.gameObject;
			buttons[i] = new GameButton(go);
			delayLayer[i] = bTrans.Find("BlackLayer").gameObject;
            delayTextObject[i] = bTrans.Find("DelayText").gameObject;
			delayText[i] = delayTextObject[i].GetComponent<TextMesh>();
			
			// Puts the black layer one sorting step above its button and the delay text two steps
			// above.
			int n = go.GetComponent<SpriteRenderer>().sortingOrder;
			delayLayer[i].GetComponent<SpriteRenderer>().sortingOrder = ++n;
			delayTextObject[i].GetComponent<MeshRenderer>().sortingOrder = ++n;
		}
	}

	
	/// <summary>
	/// Shows the overlay for button i; i is not range-checked.
	/// </summary>
	internal void SetDelayButton(int i)
	{
		delayLayer[i].SetActive(true);
        delayTextObject[i].SetActive(true);
	}
	
	/// <summary>
	/// Writes d as the countdown text of button i.
	/// </summary>
	internal void SetDelayText(int i, int d)
	{
		delayText[i].text = string.Empty + d;
	}
	
	/// <summary>
	/// Hides every overlay that is showing.
	/// </summary>
	internal void RemoveDelayButtons()
	{
		int end = delayLayer.Length;
		for (int i = 0; i < end; i++)
		{
			if (delayLayer[i].activeSelf)
			{
				delayLayer[i].SetActive(false);
				delayTextObject[i].SetActive(false);
            }
        }
    }

    internal void RemoveDelayButton(int i)
    {
        if (delayLayer[i].activeSelf)
        {
            delayLayer[i].SetActive(false);
            delayTextObject[i].SetActive(false);
        }
    }
	
	internal GameButton[] GetButtons()
	{
		return buttons;
	}
	
	private void OnEnable()
	{
		#region Animation
		StartCoroutine(StartAnimation());
		#endregion
	}
	
	/// <summary>
	/// Scales x and y from 0 to 1.2 over 0.25 s, then from 1.2 back to 1 over 0.1 s. Mathf.Lerp
	/// clamps the ratio, so the last frame lands exactly on each target.
	/// </summary>
	private IEnumerator StartAnimation()
	{
		const float from = 0f;
		const float to = 1f;
		const float mid = 1.2f;
		const float time = 0.25f;
		const float time2 = 0.1f;
		
		float t = 0f;
		Vector3 sc = Vector3.zero;
		
		while (t < time)
		{
			// Time is added before the scale is applied, so the first frame already shows some
			// growth.
			t += Time.deltaTime;
			float r = t * (1f / time);
			sc.x = Mathf.Lerp(from, mid, r);
			sc.y = Mathf.Lerp(from, mid, r);
            ringTransform.localScale = sc;
			yield return null;
		}
		t = 0f;
		while (t < time2)
		{
			t += Time.deltaTime;
			float r = t * (1f / time2);
			sc.x = Mathf.Lerp(mid, to, r);
			sc.y = Mathf.Lerp(mid, to, r);
			ringTransform.localScale = sc;
			yield return null;
		}
	}

	/// <summary>
	/// Forwards to the button so its next tap only confirms.
	/// </summary>
	internal void SetConfirm(int i)
	{
		buttons[i].SetConfirm();
	}
}
