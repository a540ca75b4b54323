/*
 * A group that keeps one radio selected. Add routes each radio's handler to OnStateChanged, which
 * clears the other radios and reports the chosen one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GRadioGroup : GComponent {
		
	public delegate void OnRadioSelected(GRadio radio);
	
	protected OnRadioSelected handler;
	protected List<GToggle> components;
	
	public GRadioGroup() {
		components = new List<GToggle>();
	}
	
	public virtual void Add(GRadio t) {
		t.SetOnPressed(OnStateChanged);
		components.Add(t);
	}
	
	public void SetOnSelected(OnRadioSelected handler) {
		this.handler = handler;
	}
	
	protected override void DrawGUI() {
		GUI.BeginGroup(bounding);
		// components holds only radios added through Add, so the cast to GRadio holds.
		foreach (GRadio child in components) {
			child.Draw();
		}
		GUI.EndGroup();
	}
	
	void UnselectRadioExcept(GRadio ex) {
		foreach (GRadio child in components) {
			if (child != ex) {
				// Each radio that was on fires OnStateChanged with Value false, which returns
				// without doing anything.
				child.Value = false;
			}
		}
	}

	void OnStateChanged(GButton b) {
		GRadio radio = (GRadio)b;
		if (radio.Value) {
			UnselectRadioExcept(radio);
			
			if (handler != null) {
				handler(radio);
			}
		}
	}
}
