/*
 * A floating gold pickup marker. It starts hidden; Show sets the amount text and activates it, and
 * activation starts a fade that ends by returning the marker to ParticlePoolManager and hiding it
 * again.
 */
using UnityEngine;
using System.Collections;

public class DropCrystal : MonoBehaviour {

	private Transform crystalTransform;
	private SpriteRenderer crystalRenderer;
	private TextMesh amountText;
		
	internal Vector2 Position {
		set { crystalTransform.position = value; }
	}
	
	void Awake () {
		crystalTransform = GetComponent<Transform>();
		crystalRenderer = GetComponent<SpriteRenderer>();
		amountText = crystalTransform.GetChild(0).GetComponent<TextMesh>();
		gameObject.SetActive(false);
	}
	
	internal void Show(int amount) {
		amountText.text = "+ " + amount;
		gameObject.SetActive(true);
	}
	
	void OnEnable() {
		StartCoroutine(StartAnim());
	}
	
	IEnumerator StartAnim() {
		Color crystalCol = crystalRenderer.color;
		Color textCol = amountText.color;
		Vector3 pos = crystalTransform.position;
		
		crystalCol.a = 1.0f;
		textCol.a = 1.0f;
		
		yield return new WaitForSeconds(.3f);
		
		// Each 0.05 s step lowers alpha by 0.05 and raises the marker by 0.05 units, so about 20
		// steps take about one second and lift it about one unit.
		while (crystalCol.a > .0f) {
			yield return new WaitForSeconds(.05f);
			
			crystalCol.a -= 0.05f;
			textCol.a = crystalCol.a;
			
			crystalRenderer.color = crystalCol;
			amountText.color = textCol;
			
			pos.y += 0.05f;
			crystalTransform.position = pos;
		}
		
		// Alpha is reset to full before pooling, so the next Show starts fully visible.
		crystalCol.a = 1.0f;
		textCol.a = 1.0f;
		
		crystalRenderer.color = crystalCol;
		amountText.color = textCol;
		
		ParticlePoolManager.Instance.Add(this);
		gameObject.SetActive(false);
	}
}
