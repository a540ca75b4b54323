/*
 * Provides a tower with a column index that sets defenseMod to 1.0 and calls SetDefense(1) on
 * wake. Its destruction coroutine closes the play UI, stops tap handling, zeroes health and shows
 * the building effect for 0.3 seconds. It then destroys any garrisoned unit, reports to the tower
 * manager and deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class Barrack : Tower
{
    internal int Column { get; set; }

    protected override void Awake()
    {
        base.Awake();
        defenseMod = 1.0f;
        SetDefense(1);
    }

    /// <summary>
    /// Destroys the barrack and plays the sequence.
    /// </summary>
    override protected IEnumerator DestroyTower()
    {
        ClosePlayUI();

        InputManager.Instance.RemoveTapTowerHandler(OnTap);

        Health = 0;

        SoundManager.Instance.PlaySFX("TowerDestroyed");

        buildingEffect.SetActive(true);
        
        yield return new WaitForSeconds(0.3f);

        buildingEffect.SetActive(false);

        Health = 0;

        if (unit != null)
        {
            unit.Destroy();
            unit = null;
        }
        
        if (towerManager != null)
        {
            towerManager.NotifyDestroyed(this);
        }

        unitObject.SetActive(false);
    }

    override protected void OnEnable()
    {
        // Hides the effect before base OnEnable runs, so a re-enabled barrack does not show it.
        buildingEffect.SetActive(false);
        base.OnEnable();
    }
}
