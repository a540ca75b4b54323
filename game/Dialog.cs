/*
 * Holds one tutorial dialog step: the actors on screen, its text, optional music and sound keys,
 * and a link to the next step, so steps chain into a singly linked list through Next.
 */
using UnityEngine;

public class Dialog  {

	/// <summary>
	/// A sprite id and an x position for one character in the step.
	/// </summary>
	public struct Actor
	{
		public readonly int spriteId;
		public readonly int x;
		public Actor(int spriteId,int x)
		{
			this.spriteId=spriteId;
			this.x=x;
		}
	}
	private Actor[] actors;
	private string fullText;
	private string bgm;
	private string sfx;
	private Dialog nextDialog;
	
	/// <summary>
	/// bgm and sfx stay null when not given; Next starts null until set.
	/// </summary>
	public Dialog(Actor[] actors,string text,string bgm=null,string sfx=null)
	{
		this.actors=actors;
		this.fullText=text;
		this.bgm=bgm;
		this.sfx=sfx;
	}
	public string Text {
		get{
			return fullText;
		}
	}
	public Actor[] Actors {
		get{
			return actors;
		}
	}
	public string Bgm {
		get{
			return bgm;
		}
	}
	public string Sfx {
		get{
			return sfx;
		}
	}
	public Dialog Next {
		get {
			return nextDialog;
		}
		set {
			nextDialog=value;
		}
	}
}
