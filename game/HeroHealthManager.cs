/*
 * Sets this object's X scale to the game hero's Health divided by BaseHealth, refreshing every 0.1
 * seconds while the component stays enabled.
 */
using System.Collections;
using UnityEngine;

public class HeroHealthManager : MonoBehaviour
{
	Transform hpTransform;
	Unit unit;
	bool started;

	void Start()
	{
		hpTransform = GetComponent<Transform>();
		unit = GameManager.GameHero;
		StartCoroutine(UpdateHealth());
		started = true;
	}

	IEnumerator UpdateHealth()
	{
		while (enabled)
		{
			float r = (float)unit.Health / unit.BaseHealth;
			hpTransform.localScale = new Vector3(r, 1f, 0f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	void OnEnable()
	{
		// OnEnable also runs before Start on the first enable, so the flag keeps the loop from
		// starting before unit is set.
		if (started)
		{
			StartCoroutine(UpdateHealth());
		}
	}
}
