/*
 * Scrolls its transform vertically with inertia between startY and endY, driven by pointer drags.
 * Pressed enables Update and records the pointer. Dragged adds the pointer's vertical movement,
 * measured in screen heights, to ySpeed. Update moves, clamps and damps, then disables itself once
 * the motion stops and nothing holds it.
 */
using UnityEngine;

public class Roller : MonoBehaviour
{
    protected Transform tf;

    protected Vector3 currentPos = Vector3.zero;
    protected float ySpeed;
    protected float ySpeedSleepTreshold = 0.005f;
    protected float normalizeVert = 1f;

    protected float startY;
    public float endY;

    protected bool isHeld;
    protected float lastMouseY;

    void Awake()
    {
        if (!initialized)
        {
            Init();
        }
    }

    bool initialized;
    public virtual void Init()
    {
        tf = transform;
        // Makes drag speed a fraction of the screen height: dragging half the screen adds 0.5.
        normalizeVert = 1f/Screen.height;

        // Stays idle until pressed, so Update does not run while nothing moves.
        enabled = false;

        initialized = true;
    }

    public virtual void Pressed()
    {
        enabled = true;

        isHeld = true;
		lastMouseY = Input.mousePosition.y;
    }

    public virtual void Dragged()
    {
        ySpeed += (Input.mousePosition.y - lastMouseY) * normalizeVert;
		lastMouseY = Input.mousePosition.y;
    }

    public virtual void Released()
    {
        isHeld = false;
    }

    void Update()
    {
        currentPos.y += ySpeed;

        // Reaching either bound stops the motion at once, with no bounce.
        if (currentPos.y >= endY)
        {
            currentPos.y = endY;
            ySpeed = 0f;
        }
        else if (currentPos.y <= startY)
        {
            currentPos.y = startY;
            ySpeed = 0f;
        }
        else
        {
            // Damping is stronger while held: a speed of 0.1 becomes 0.075 per frame held or 0.09
            // released. Below 0.005 it snaps to zero.
            ySpeed *= isHeld ? 0.75f : 0.9f;
            if (Mathf.Abs(ySpeed) < ySpeedSleepTreshold)
            {
                ySpeed = 0f;

                enabled = isHeld;
            }
        }

        tf.localPosition = currentPos;
    }

    public virtual void SetStartY(float y)
    {
        startY = y;
    }

    public virtual void SetEndY(float y)
    {
        endY = y;
    }

    /// <summary>
    /// Jumps to startY and stops; used after the bounds change.
    /// </summary>
    public virtual void Reset()
    {
        currentPos.y = startY;
        tf.localPosition = currentPos;
        enabled = false;
    }
}
