/*
 * Provides a Barrack variant with fixed 9999 health and 999 defense that ignores taps, HP bars and
 * the two-sprite tower setter and instead takes one sprite. Its Awake replaces the inherited
 * setup, and its destruction skips the barrack's health, sound and manager steps.
 */
using System.Collections;
using UnityEngine;

public class StonePillar : Barrack
{
    override internal int BaseHealth {
        get { return 9999; }
    }

    override internal int Defense {
        get { return 999; }
    }

    /// <summary>
    /// Override all necessary fields.
    /// </summary>
    override protected void Awake()
    {
        // Sets the fields the inherited Awake chains would set, without calling them; disabling
        // the component at the end stops Unity from calling Update and OnEnable.
        unitObject = this.gameObject;
        unitTransform = this.transform;
        unitCollider = this.GetComponent<BoxCollider2D>();

        unitName = string.Empty;
        unitType = TYPE_PILLAR;

        spriteRenderer = this.GetComponent<SpriteRenderer>();
        towerBody = unitTransform.GetComponent<Rigidbody2D>();

        this.enabled = false;
    }

    override protected void Update() { }

    override protected IEnumerator DestroyTower()
    {
        // Unlike the Barrack sequence, this skips closing the UI, zeroing health, playing the
        // sound and notifying the tower manager.
        InputManager.Instance.RemoveTapTowerHandler(this.OnTap);

        buildingEffect.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        if (unit != null)
        {
            unit.Destroy();
            unit = null;
        }
        
        unitObject.SetActive(false);
    }

    override protected void OnEnable() { }

    override protected void OnTap(TouchEvent ev) { }

    override internal void ShowHPBar(bool show) { }

    override internal void SetSprite(Sprite towerSprite, Sprite balconySprite)
    {
    }

    internal void SetSprite(Sprite stoneSprite)
    {
        spriteRenderer.sprite = stoneSprite;
    }
}
