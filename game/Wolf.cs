/*
 * Wolf is the base for melee wolves. Its attack cycle halts forward movement and plays the second
 * attack animation. It then deals neutral damage at once and clears attacking after 0.5 s.
 */
using GameEnum;
using UnityEngine;
using System.Collections;

public abstract class Wolf : EnemyMelee {
    /// <summary>
    /// This static hash is computed once and shared by every wolf.
    /// </summary>
    protected static readonly int attackAnim2 = Animator.StringToHash("AttackAnimation2");

	#region OVERRIDE FUNCTION

	protected override IEnumerator DoAttackCycle (Unit target) {
		Forward(false);

		attacking = true;

		PlayAttack2();

		target.ApplyDamage(this, stat.attackPower, AttackType.NEUTRAL);

		yield return new WaitForSeconds(0.5f);

		attacking = false;
	}
	#endregion OVERRIDE FUNCTION

	#region PUBLIC FUNCTION

	protected void PlayAttack2() {
        idle = false;
        attacking = true;

        enemyAnimator.Play(attackAnim2);
    }
    #endregion PUBLIC FUNCTION
}
