/*
 * Short-lived fire hit effect: each time it is enabled it plays a sound, and after 0.2 seconds it
 * disables itself and returns to the particle pool.
 */
using System.Collections;
using UnityEngine;

public class FireSpecialHit : MonoBehaviour
{
	/// <summary>
	/// Cached so the object is not looked up again on every use.
	/// </summary>
	private GameObject gObject;
	private Transform fxTransform;
	
    internal Vector2 Position
    {
        set
        {
            fxTransform.position = value;
        }
	}

    private void Awake()
    {
        gObject = gameObject;
        fxTransform = GetComponent<Transform>();
        // Starts inactive, so the sound and lifetime run only when it is activated later.
        gObject.SetActive (false);
    }

    private void OnEnable()
    {
        Singleton<SoundManager>.Instance.PlaySFX("FireDamage");

        StartCoroutine(StartLifetime());
    }

    private IEnumerator StartLifetime()
    {
    	yield return new WaitForSeconds(0.2f);
    	
        gObject.SetActive(false);
    	ParticlePoolManager.Instance.Add(this);
    }
}
