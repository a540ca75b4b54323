using UnityEngine;

/// <summary>
/// Keeps a UI element at a fixed offset from its parent's viewport position. Awake records that
/// offset, and LateUpdate reapplies it every frame after objects have moved.
/// </summary>
public class TransformUI : MonoBehaviour {
	
	private Transform uiTransform;
	private Transform parentTransform;
	private Vector2 diff;
	
	private Camera mainCamera;
	
	void Awake () {
		uiTransform = GetComponent<Transform>();
		parentTransform = uiTransform.parent;
		mainCamera = Camera.main;
		Vector3 v = uiTransform.position - mainCamera.WorldToViewportPoint(parentTransform.position);
		diff = new Vector2(v.x, v.y);
	}

	void LateUpdate () 
	{
		Vector3 vec = mainCamera.WorldToViewportPoint (parentTransform.position);
		vec.x += diff.x;
		vec.y += diff.y;
		// Viewport coordinates are assigned directly as the element's position.
		uiTransform.position = vec;
	}
}
