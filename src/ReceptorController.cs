/*
 * Moves the receptor along a circle of the given radius around its start position. A and D change
 * the angle at velocity degrees per second. The receptor is then placed on the circle and rotated
 * by the same angle. Space toggles open and swaps between the blue and red sprites. Start also
 * draws the circle once with a LineRenderer taken from the path prefab.
 */
using UnityEngine;

//Here I control the movement of the receptor and its initial position
public class ReceptorController : MonoBehaviour {

	public GameObject path;
	public float angle;
	public float radius;
	public float velocity;
	public Sprite receptorBlue; //System changes sprite depending on open or closed receptor state
	public Sprite receptorRed;
	public bool open;
	private float angleRadians;
	private float movePath; //Position of the receptor
	private Vector3 initialPos;
	private SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		initialPos = this.transform.position;
		// The angle is kept in degrees for the rotation and converted to radians for the sine and
		// cosine.
		angleRadians = angle * Mathf.PI / 180.0f;
		movePath = CalculateMovePath (angleRadians);
		// Converts polar to Cartesian coordinates. At angle 90 with radius 3, the receptor sits 3
		// units above initialPos.
		this.transform.position = initialPos + Vector3.right * movePath * Mathf.Cos (angleRadians) + Vector3.up * movePath * Mathf.Sin (angleRadians);
		this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		DrawPath ();
	} 
	
	// Update is called once per frame
	void Update () {
		// A lowers the angle and moves the receptor clockwise; D moves it counterclockwise.
		if (Input.GetKey(KeyCode.A)) {
			angle-=(velocity * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.D)) {
			angle+=(velocity * Time.deltaTime);
		}
		if (Input.GetKey(KeyCode.D) || Input.GetKey (KeyCode.A)) {
			angleRadians = angle * Mathf.PI / 180.0f;
			movePath = CalculateMovePath (angleRadians);
			this.transform.position = initialPos + Vector3.right * movePath * Mathf.Cos (angleRadians) + Vector3.up * movePath * Mathf.Sin (angleRadians);
			this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
		if (Input.GetKeyDown (KeyCode.Space)) {
			open = !open;
			if (open) {
				spriteRenderer.sprite = receptorBlue;
			} else {
				spriteRenderer.sprite = receptorRed;
			}
		}
	}

	public float CalculateMovePath(float pathAngle) { //Mathematical equations controlling the movement of the receptor
		// Returns the same radius for every angle, so the path is a circle.
		return radius;
	}
	
	public float CalculateAngle(float pathRadius) {
		return angleRadians;
	}
	
	public void DrawPath() {
		GameObject circlePathInstance = Instantiate (path);
		circlePathInstance.name = "Path";
		// Parented to the receptor's parent rather than to the receptor, so the drawn path does
		// not move or rotate with it.
		circlePathInstance.transform.parent = gameObject.transform.parent;
		LineRenderer lr = circlePathInstance.GetComponent<LineRenderer> ();
		lr.numPositions = 42;
		int i = 0;
		// Each step adds 2π/41 radians, the angular gap between neighbouring points on the ring.
		for (var j = 0.0f; j < 2.0f * Mathf.PI; j += 2.0f * Mathf.PI / (lr.numPositions - 1)) {
			movePath = CalculateMovePath (j);
			lr.SetPosition (i, initialPos + Vector3.right * movePath * Mathf.Cos (j) + Vector3.up * movePath * Mathf.Sin (j));
			i++; 
		}
	}
}
