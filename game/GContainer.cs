/*
 * A component that holds child widgets. Add links each child back to it as the parent, and
 * children are drawn in insertion order inside a group, so their bounds are relative to the
 * container.
 */
using UnityEngine;
using System.Collections.Generic;

public class GContainer : GComponent{
	
	protected List<GComponent> components;
	
	public GContainer() {
		components = new List<GComponent>();
	}
	
	public virtual void Add(GComponent c) {
		components.Add(c);
		c.Parent = this;
	}
	
	protected override void DrawGUI() {
		GUI.BeginGroup(bounding);
		foreach (GComponent child in components) {
			child.Draw();
		}
		GUI.EndGroup();
	}
}
