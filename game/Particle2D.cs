/*
 * Applies sortingOrder to this object's Renderer once at Awake, then disables the script.
 */
using UnityEngine;

public class Particle2D : MonoBehaviour
{
	public int sortingOrder;

	private void Awake()
	{
		base.GetComponent<Renderer>().sortingOrder = this.sortingOrder;
		base.enabled = false;
	}
}
