/*
 * Forwards touch down, drag and up on this Touchable to the Roller's Pressed, Dragged and
 * Released.
 */
using UnityEngine;

public class RollerControl : Touchable
{
    public Roller roller;

    public override void OnTouchDown()
    {
        roller.Pressed();
    }

    public override void OnTouchDrag()
    {
        roller.Dragged();
    }

    public override void OnTouchUp()
    {
        roller.Released();
    }
}
