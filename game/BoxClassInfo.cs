/*
 * A stat panel for a unit class. Four child TextMesh objects, found by name in Awake, show HP,
 * ATK, DEF and a trait line picked from ClassInfo. The panel is either placed at a fixed spot for
 * the action window or slid in from the left with a small overshoot. JustShown stays true only for
 * the frame in which the panel was shown.
 */
using UnityEngine;
using System.Collections;

public class BoxClassInfo : MonoBehaviour {
	
	public enum ClassInfo {
		OTHER,
		WARRIOR,
		HOLYKNIGHT,
		SHARPSHOOTER,
		RANGER
	}
	
	private GameObject boxObj;
	private Transform boxTransform;
	private TextMesh hpText, atkText, defText, infoText;
	
	private bool justShown;
	
	public Vector3 Position {
		get { return boxTransform.position; }
		set { boxTransform.position = value; }
	}
	
	public bool Visible {
		get { return boxObj.activeSelf; }
		set { boxObj.SetActive(value); }
	}

	void Awake () {
		boxObj = gameObject;
		boxTransform = transform;
		
		// The children must be named HPText, ATKText, DEFText and InfoText; if one is missing,
		// Find returns null and this line throws.
		hpText = boxTransform.Find("HPText").GetComponent<TextMesh>();
		atkText = boxTransform.Find("ATKText").GetComponent<TextMesh>();
		defText = boxTransform.Find("DEFText").GetComponent<TextMesh>();
		infoText = boxTransform.Find("InfoText").GetComponent<TextMesh>();
	}
	
	public void SetInfo(int hp, int atk, int def, ClassInfo c = ClassInfo.OTHER) {
		hpText.text = "HP: " + hp;
		atkText.text = "ATK: " + atk;
		defText.text = "DEF: " + def;
		
		infoText.text = GetInfo(c);
	}
	
	public void SetInfo(Status stat, ClassInfo c = ClassInfo.OTHER) {
		SetInfo(stat.baseHP, stat.attackPower, stat.defense, c);
	}
	
	private string GetInfo(ClassInfo c) {
		switch (c) {
		case ClassInfo.WARRIOR:
			return "Area Damage";
		case ClassInfo.HOLYKNIGHT:
			return "Flying";
		case ClassInfo.SHARPSHOOTER:
			return "Accuracy +";
		case ClassInfo.RANGER:
			return "Triple Arrows";
		// OTHER, and any value not matched above, leaves the trait line empty.
		default:
			return string.Empty;
		}
	}
	
	public void ShowOnActionWindow() {
		boxTransform.position = new Vector3(8, 3, 1);
		Visible = true;
		
		StartCoroutine(SetJustShown());
	}
	
	public void EnterFromLeft() {
		Visible = true;
		StartCoroutine(CAnimateMove(new Vector3(-15, 3, 1), new Vector3(3.4f, 3, 1)));
		
		StartCoroutine(SetJustShown());
	}
	
	IEnumerator CAnimateMove(Vector3 from, Vector3 to, float dur = .25f) {
		
		// The move overshoots one unit past the target along the direction of travel, then settles
		// back. Example for EnterFromLeft: going from x -15 to 3.4 the direction is +x, so the
		// panel reaches x 4.4 in 0.25 s and returns to 3.4 in 0.1 s.
		Vector3 bouncePos = to + (to - from).normalized;
		boxTransform.position = from;
		float m = 1 / dur;
		float elapsedTime = 0.0f;
		
		while (elapsedTime < dur) {
			yield return null;
			elapsedTime += Time.deltaTime;
			float t = elapsedTime * m;
			boxTransform.position = Vector3.Lerp(from, bouncePos, t);
		}
		
		dur = .1f;
		m = 1/dur;
		elapsedTime = 0.0f;
		
		while (elapsedTime < dur) {
			yield return null;
			elapsedTime += Time.deltaTime;
			float t = elapsedTime * m;
			boxTransform.position = Vector3.Lerp(bouncePos, to, t);
		}
	}
	
	public bool JustShown {
		get { return justShown; }
	}
	
	IEnumerator SetJustShown() {
		justShown = true;
		// WaitForEndOfFrame resumes after the frame has rendered, so the flag is cleared before
		// the next frame.
		yield return new WaitForEndOfFrame();
		justShown = false;
	}
}
