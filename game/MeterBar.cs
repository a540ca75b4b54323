using UnityEngine;

public class MeterBar : GComponent {

	protected Rect barRect;
	protected Texture barTex;

	protected Rect currValueRect;
	protected Rect valueRect;
	protected Texture valueTex;

	public MeterBar() { }

	/// <summary>
	/// valueRect always covers the whole value texture; the valueRect argument only places
	/// currValueRect inside the bar.
	/// </summary>
	protected void Init(Rect barRect, Texture barTex, Rect valueRect, Texture valueTex) {
		this.barTex = barTex;
		this.barRect = barRect;
		this.bounding = barRect;

		this.valueTex = valueTex;
		this.valueRect = new Rect(0,0, valueTex.width, valueTex.height);
		this.currValueRect = new Rect(barRect.x + valueRect.x, barRect.y + valueRect.y, 
			valueRect.width, valueRect.height);

	}

	/// <summary>
	/// The group clips the full value texture to currValueRect, so a narrower group shows less of
	/// the fill; the frame is drawn over it afterwards.
	/// </summary>
	protected override void DrawGUI () {
		GUI.BeginGroup(currValueRect);
		GUI.DrawTexture(valueRect, valueTex);
		GUI.EndGroup();
		GUI.DrawTexture(barRect, barTex);
	}
	
	/// <summary>
	/// ratio scales the fill width, e.g. 0.5 with a 200-wide texture shows 100 pixels; ratio is not
	/// clamped.
	/// </summary>
	public void SetValue(float ratio) {
		currValueRect.width = ratio * valueRect.width;
	}

	/// <summary>
	/// Moves the fill's group by the same offset and size change as the bar so it keeps its place
	/// relative to the bar.
	/// </summary>
	public override void SetBounding (Rect b) {
		Rect dRect = new Rect(b.x - barRect.x, b.y - barRect.y, b.width - barRect.width, b.height - barRect.height);
		barRect = b;
		AddRect(ref currValueRect, dRect);
	}
	 
	protected void AddRect(ref Rect a, Rect b) {
		a.x += b.x;
		a.y += b.y;
		a.width += b.width;
		a.height += b.height;
	}

	
}
