/*
 * A single on-screen notification reached through the static Instance set in Awake. Show writes
 * the text, restores full opacity, plays "NotifAnim" and, for a positive duration, fades out after
 * that many seconds. Hide starts the same fade early. The fade lowers the box and text alpha from
 * 1 to 0 over about one second, then deactivates the object and restores alpha for the next Show.
 */
using UnityEngine;
using System.Collections;

public class NotificationBox : MonoBehaviour
{
	private static NotificationBox instance;

    private GameObject notif;
    private SpriteRenderer boxRenderer;

    private Transform notifTransform;
    private TextMesh notifText;

    private bool hiding;

    private Animation anim;

	public static NotificationBox Instance { get { return instance; } }

	private void Awake()
	{
		notif = gameObject;
		notifTransform = GetComponent<Transform>();
        boxRenderer = GetComponent<SpriteRenderer>();

        anim = GetComponent<Animation>();
        
        Transform textTrans = notifTransform.Find("NotificationText");
        textTrans.GetComponent<MeshRenderer>().sortingOrder = boxRenderer.sortingOrder + 1;
        notifText = textTrans.GetComponent<TextMesh>();

        // The last NotificationBox to run Awake becomes Instance.
        instance = this;
	}

	private void Start()
	{
		// Starts hidden. Instance is already set in Awake, so callers can Show it later.
		gameObject.SetActive(false);
	}

    internal void ShowSkillDelay(string skillName)
    {
        Show(skillName + " is cannot be used right now");
    }

    internal void Show(string text, float duration = 1)
    {
        // Stops any running timer or fade and clears the flag, so a new message is never cut short
        // by an old fade.
        StopAllCoroutines();
        hiding = false;

        notifText.text = text;

        notif.SetActive(true);

        Color boxColor = boxRenderer.color;
        Color textColor = notifText.color;
        boxColor.a = 1f;
        textColor.a = 1f;
        boxRenderer.color = boxColor;
        notifText.color = textColor;

		StartCoroutine(CShowNotification(duration));
    }
    
	internal void Hide()
	{
		// Only starts a fade while the box is showing.
		if (notif.activeSelf)
		{
			StartCoroutine(StartHide());
		}
	}

    private IEnumerator CShowNotification(float duration)
    {
		anim.Play("NotifAnim");
        // A duration of 0 or less keeps the message up until Hide is called.
        if (duration > 0f)
        {
            yield return new WaitForSeconds(duration);
			yield return StartCoroutine(StartHide());
        }
    }
	
	private IEnumerator StartHide()
	{
		// The flag keeps a timed fade and a Hide call from fading at once.
		if (hiding) yield break;
		hiding = true;
		
		float t = 1f;
		Color boxColor = boxRenderer.color;
		Color textColor = notifText.color;
		do
		{
			yield return null;
			
			// Alpha falls by the frame time, so the fade lasts about one second whatever the frame
			// rate.
			t -= Time.deltaTime;
			boxColor.a = t;
			textColor.a = t;
			boxRenderer.color = boxColor;
			notifText.color = textColor;
		}
		while (t > 0f);
		
		// After deactivating, alpha is set back to 1 so the next Show starts fully visible.
		notif.SetActive(false);
		boxColor.a = 1f;
		textColor.a = 1f;
		boxRenderer.color = boxColor;
		notifText.color = textColor;
		hiding = false;
	}
}
