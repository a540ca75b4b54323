/*
 * The base of the GUI widgets: it holds bounds and a parent, starts visible, and Draw calls the
 * subclass's DrawGUI only when Visible is true.
 */
using UnityEngine;

public abstract class GComponent {
	
	protected Rect bounding;
	protected GContainer parent;
	
	protected abstract void DrawGUI();
	
	public GComponent() {
		Visible = true;
	}
	
	public bool Visible {
		get; set;
	}
	
	public GContainer Parent {
		set { parent = value; }
	}
	
	public void Draw() {
		if (!Visible) {
			return;
		}
		DrawGUI();
	}
	
	public Rect GetBounding() {
		return bounding;
	}
	
	public virtual void SetBounding(Rect b) {
		bounding = b;
	}
}
