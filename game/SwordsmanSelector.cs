/*
 * A selector whose action registers itself with GameManager through AddSwordsman.
 */
using UnityEngine;

public class SwordsmanSelector : Selector {

	public SwordsmanSelector() {
	
	}
		
	protected override void ActionPerformed() {
		Singleton<GameManager>.Instance.AddSwordsman(this);
	}
}
