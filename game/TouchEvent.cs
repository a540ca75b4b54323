/*
 * Records a touch in screen and world coordinates, converted with the main camera, and a Consumed
 * flag that handlers may set.
 */
using UnityEngine;

public class TouchEvent
{
    public TouchEvent(Vector2 pos)
    {
        ScreenPos = pos;
        WorldPos = Camera.main.ScreenToWorldPoint(pos);
        Consumed = false;
    }

    public Vector2 ScreenPos
    {
        get;
        private set;
    }

    public Vector2 WorldPos
    {
        get;
        private set;
    }

    public bool Consumed
    {
        get;
        set;
    }
}
