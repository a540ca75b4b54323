/*
 * A Selector whose action adds itself to TowerManager as a barrack.
 */
using UnityEngine;

public class BarrackSelector : Selector
{
    override protected void ActionPerformed()
    {
        TowerManager.Instance.AddBarrack(this);
    }
}
