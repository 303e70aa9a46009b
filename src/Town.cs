/*
 * Advances the town along a heading: each enabled Update turns actualSpeed times
 * TimeManager.deltaTime into a distance, shifts currentPos against the heading through the MoveBy
 * delegate, applies it and reports the distance to the GameController. ChangeDirection maps a left
 * or right turn onto an absolute heading. SetDirection then swaps the delegate, eases the parent's
 * Y rotation and re-centres the town on the last entered turn's turning point. Init must run
 * first, since it sets the controller, delegate and the base speed that Reset restores.
 */
using UnityEngine;

public class Town : MonoBehaviour
{
	private GameController control;
	private Transform townParent;
	public Transform town;
	public float speed = 40.0f;
	private float baseSpeed;
	private float actualSpeed;
	private float speedFactor = 1.0f;
    public Transform startingAnchor, spawnablesAnchor, roadsAnchor, buildingsAnchor;
	public GameObject tutorialObject;
    private TurnRoadSegment currentTurn;
	private Vector3 currentPos = Vector3.zero;
	private Direction currentDirection;
	private float currentAngle;
	private delegate void MoveDelegate(float distanceTravelled);
	private MoveDelegate MoveBy;
	// Use this for initialization
	public void Init(GameController control)
	{
		this.control = control;
		townParent = transform;
		baseSpeed = speed;
		actualSpeed = speed;
		enabled = false;
		MoveBy = MoveForward;

		if(PlayerInfo.tutorialCompleted)
		{
			DestroyTutorialObjects();
		}

        TurnRoadSegment.EnteredEvent += TurnEntered;
	}

    private void OnDestroy()
    {
        TurnRoadSegment.EnteredEvent -= TurnEntered;
    }
	
	public void Stop()
	{
		enabled = false;
	}

	public void Run()
	{
		enabled = true;
	}

	void Update()
	{
		float distanceThisFrame = actualSpeed * TimeManager.deltaTime;
		
		MoveBy(distanceThisFrame);
		
		town.localPosition = currentPos;
		
		control.AddDistanceTravelled(distanceThisFrame);
	}

    private void TurnEntered(TurnRoadSegment turnSegment)
    {
        // SetDirection reads this segment's turningPoint, so a turn must have raised EnteredEvent
        // before any direction change or a null reference follows.
        currentTurn = turnSegment;
    }

	private void Rotate(float angle)
	{
		currentAngle = angle; 
		this.RestartCoroutine(RotateCoroutine);
	}

	private System.Collections.IEnumerator RotateCoroutine()
	{
		float elapsedTime = 0.0f;
		
		float startingAngle = townParent.localEulerAngles.y;

		// Time is scaled by speedFactor, so the half-second turn takes 0.25 s at factor 2; the
		// final line snaps exactly to the target.
		while((elapsedTime += TimeManager.deltaTime * speedFactor) < 0.5f)
        {
            float progress = elapsedTime / 0.5f;
			
			townParent.SetLocalEulerY(Ease(startingAngle, currentAngle, progress));
			
            yield return null;
        }

		townParent.SetLocalEulerY(currentAngle);
	}
	
	private float Ease(float start, float end, float progress)
	{
		// Takes the shorter way round by wrapping the difference into (-180, 180]: for start 270
		// and end 0, Repeat gives 90, so it turns +90 rather than -270. The cosine curve yields
		// start at progress 0, half the difference at 0.5 and all of it at 1.
		float angleDif = Mathf.Repeat(end - start, 360);
		if(angleDif > 180)
		{
			angleDif -= 360;
		}

		return -angleDif/2 * (Mathf.Cos(Mathf.PI * progress) - 1) + start;
	}
	
	public void SetDirection(Direction direction)
	{
        Vector3 turningPoint = currentTurn.turningPoint.localPosition;

		currentDirection = direction;

		switch(currentDirection)
		{
			case Direction.Forward:
				Rotate(0.0f);
				MoveBy = MoveForward;
				break;
			case Direction.Backward:
				Rotate(180.0f);
				MoveBy = MoveBackward;
				break;
			case Direction.Left:
				Rotate(90.0f);
				MoveBy = MoveLeft;
				break;
			case Direction.Right:
				Rotate(-90.0f);
				MoveBy = MoveRight;
				break;
		}

        // Puts the turning point at the parent's origin so the rotation pivots there; y stays
        // unchanged.
        currentPos.x = -turningPoint.x;
        currentPos.z = -turningPoint.z;
        town.localPosition = currentPos;
	}
	
	public void ChangeDirection(Direction directionChange)
	{
		// Converts a relative turn into an absolute heading: heading Left and turning Left gives
		// Backward, heading Right and turning Left gives Forward; other values pass through.
		switch(currentDirection)
		{
			case Direction.Forward:
				SetDirection(directionChange);
				break;
			case Direction.Backward:
			    if(directionChange == Direction.Left)
			    {
				    SetDirection(Direction.Right);
				}
				else if(directionChange == Direction.Right)
			    {
				    SetDirection(Direction.Left);
				}
				else
				{
					SetDirection(directionChange);
				}
				break;
			case Direction.Left:
				if(directionChange == Direction.Left)
				{
					SetDirection(Direction.Backward);
				}
				else if(directionChange == Direction.Right)
				{
					SetDirection(Direction.Forward);
				}
				else
				{
					SetDirection(directionChange);
				}
				break;
			case Direction.Right:
				if(directionChange == Direction.Left)
				{
					SetDirection(Direction.Forward);
				}
				else if(directionChange == Direction.Right)
				{
					SetDirection(Direction.Backward);
				}
				else
				{
					SetDirection(directionChange);
				}
				break;
		}
	}

    public void AddSegment(Transform segmentTransform)
	{
        segmentTransform.parent = roadsAnchor;
    }

    public void AddBuilding(Transform buildingTransform)
    {
        buildingTransform.parent = buildingsAnchor;
    }
	
	public void IncreaseBaseSpeed(int speedIncrease)
	{
		speed += speedIncrease;
		
		// Capped at 170; for example, 165 plus 10 becomes 170.
		if(speed > 170.0f)
		{
			speed = 170.0f;
		}

		actualSpeed = speed * speedFactor;
	}
	
	public void ChangeSpeed(float factor)
	{
		speedFactor = factor;

		actualSpeed = speed * speedFactor;
	}
	
	private void ResetDirection()
	{
		iTween.Stop(gameObject);
		currentDirection = Direction.Forward;
		MoveBy = MoveForward;
		townParent.SetEulerY(0.0f);
		town.SetLocalEulerY(0.0f);
	}
	
	public void Reset()
	{
		StopAllCoroutines();
		Stop();
		actualSpeed = speed = baseSpeed;
		speedFactor = 1.0f;

        ResetDirection();
        currentPos = Vector3.zero;
        town.localPosition = currentPos;
	}
	
	public void Pause()
	{
		enabled = false;
	}
	
	public void Unpause()
	{
		enabled = true;
	}
	
	private void MoveForward(float distance)
	{
		// The town moves opposite to the heading, so going forward lowers z.
		currentPos.z -= distance;
	}
	
	private void MoveBackward(float distance)
	{
		currentPos.z += distance;
	}
	
	private void MoveLeft(float distance)
	{
		currentPos.x += distance;
	}
	
	private void MoveRight(float distance)
	{
		currentPos.x -= distance;
	}
	
	public void DestroyTutorialObjects()
	{
		Destroy(tutorialObject);
	}
}
