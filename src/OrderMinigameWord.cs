/*
 * A draggable word tile in the ordering minigame. Touch down caches the main camera, and dragging
 * moves the tile across the table under the finger. Releasing it asks the word group to check the
 * drop.
 */
using UnityEngine;

public class OrderMinigameWord : Touchable{
	private OrderMinigameWordGroup control;
	private Transform tf;
	private Transform parent;
	private TextMesh display;
	public TextMesh shadowDisplay;
	public bool draggable;
	public int index;
	public Transform underlay;
	private Camera cam;


	public void Init(OrderMinigameWordGroup control){
		this.control = control;
		display = GetComponent<TextMesh>();
		tf = transform;
		// The parent is cached so drag positions can be converted into its local space.
		parent = tf.parent;
	}

	public void Show(string text, Vector3 pos){
		gameObject.SetActive(true);
		// Non-draggable words leave their collider as it is.
		if(draggable)
			collider.enabled = true;
		SetText(text);
		MoveTo(pos);
	}

	public void Hide(){
		gameObject.SetActive(false);
	}

	public void SetCorrect(){
		// A correctly placed word simply disappears.
		Hide();
	}

	public void MoveTo(Vector3 pos){
		tf.localPosition = pos;
	}

	public void SetText(string text){
		display.text = text;
		if(shadowDisplay)
			shadowDisplay.text = text;
	}

	public Bounds GetBounds(){
		return display.renderer.bounds;
	}

	public override void OnTouchDown(){
		// The camera must be cached here, because OnTouchDrag uses it.
		cam = MainCam.Get();
	}

	public override void OnTouchDrag(){
		Vector3 v = Input.mousePosition;
		v.z = 7.5f; // table depth
		// The screen point is projected to world space at that depth, then into the parent's
		// space; only X and Z are applied, so the tile keeps its height.
		tf.SetLocalPositionXZ(parent.InverseTransformPoint(cam.ScreenToWorldPoint(v)));
	}

	public override void OnTouchUp(){
		// The drop is checked by the group, which decides whether the word landed in its slot.
		control.WordDropped(this);
	}
}
