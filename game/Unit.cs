/*
 * Base class for battlefield units. It holds health, position, type and collider, and turns an
 * attack's power into damage. ApplyDamage runs CalculateDamage, then the ProcessDamage hook, then
 * TryApplyDamage, which records the attacker as killer when health reaches zero. It then starts
 * the subclass Hit coroutine and refreshes the window. Awake caches the components that Position,
 * Row and Contains read, and Start sets hp from BaseHealth. Destroy deactivates the object and has
 * it removed about a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Unit : MonoBehaviour {
	#region ConstVal
	internal const int TYPE_BUILDING = 0;
	internal const int TYPE_NORMAL = 1;
	internal const int TYPE_ARCHER = 2;
	internal const int TYPE_MAGE = 3;
	internal const int TYPE_PILLAR = 4;
	internal const int TYPE_MOBILE = 5;
	internal const float UNIT_WIDTH = 0.7f;
	#endregion

	#region Field
	internal int Type {
		get { return unitType; }
	}
	internal bool Counterable {
		get;set;
	}
	internal Vector2 Position{
		get{ Vector3 v = unitTransform == null ? Vector3.zero : unitTransform.position;
			return new Vector2 (v.x, v.y);
			}
		set{ unitTransform.position = new Vector3 (value.x, value.y, 0); }
	}
	internal int Health{
		get{return hp;}
		// Negative results clamp to 0, so hp == 0 is the defeat test in TryApplyDamage.
		set{ if (value < 0) {
				hp = 0;
			} else {
				hp = value;
			}}
	}
	internal string UnitName {
		get{ return unitName; }
	}

	protected string unitName;
	protected int unitType;
	protected GameObject unitObject;
	protected Transform unitTransform;
	protected BoxCollider2D unitCollider;
	internal abstract int BaseHealth{ get; }
	internal abstract int Defense{ get; }
	internal abstract string Title { get; }
	protected Unit killer;
	protected int hp;
	#endregion

	#region callback functions
	protected virtual void Awake () {
		unitObject = gameObject;
		unitTransform = GetComponent<Transform> ();
		unitCollider = GetComponent<BoxCollider2D> ();
		killer = null;
	}

	protected virtual void Start(){
		hp = BaseHealth;
	}

	public int Row {
		get {
			if (unitTransform == null)
				return 0;
			else
				return (int)unitTransform.position.y - 1;
		}
	}
	#endregion
	protected int CalculateDamage(int pow){
		// Defense counts at 75%, truncated: pow 20 against defense 10 gives 20 - 7 = 13, then
		// scaled by 0.9 to 1.1 to land between 11 and 14. A result of zero or less becomes a fixed
		// 1, and so does a scaled 1 that truncates to 0.
		int dmg = pow - ((int)(Defense * 0.75f));
		return Mathf.Max(1, (int)(dmg > 0 ? dmg * Random.Range(0.9f, 1.1f) : 1));
	}

	internal virtual void ApplyDamage(Unit u, int pow, GameEnum.AttackType element = GameEnum.AttackType.NEUTRAL){
		// Hits are ignored while the component is disabled or the object is inactive, which
		// includes after Destroy.
		if (enabled && gameObject.activeSelf) {
			int dmg = CalculateDamage (pow);
			dmg = ProcessDamage (u, dmg, element);
			TryApplyDamage (u, dmg);
			StartCoroutine (Hit (u, element));
			UpdateWindow ();
		}
	}
	protected virtual int ProcessDamage(Unit u, int dmg, GameEnum.AttackType element){ return dmg; }

	protected void TryApplyDamage(Unit u, int dmg){
		// ProcessDamage may return zero or less; health and killer then stay unchanged.
		if (dmg > 0) {
			Health = hp - dmg;
			if (hp == 0) {
				killer = u;
			}
		}
	}

	internal abstract IEnumerator Hit(Unit u, GameEnum.AttackType element);
	protected abstract void OnTap(TouchEvent ev);
	internal abstract void RemoveUIControl ();
	internal abstract void ShowHPBar(bool show);

	protected virtual bool Contains (Vector2 pos){
		return unitCollider.OverlapPoint (pos);
	}
	internal virtual void Destroy(){
		StopAllCoroutines ();
		gameObject.SetActive (false);
		// The coroutine runs on the GameManager because an inactive object cannot run coroutines.
		Singleton<GameManager>.Instance.StartCoroutine(DestroyUnit());
	}
	IEnumerator DestroyUnit(){
		yield return new WaitForSeconds (1f);
		yield return new WaitForEndOfFrame ();
		Destroy (gameObject);
	}
	internal virtual bool ActionWindowShown{ get {return false;} }
	internal virtual void UpdateWindow(){}
}
