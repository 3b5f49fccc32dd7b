/*
 * Lets a left click on this object's collider drag it across a horizontal plane at its own height
 * with smoothed movement. The object tilts with mouse speed while dragged and eases back to its
 * starting rotation after release.
 */
using UnityEngine;

// make an object draggable!!
public class Draggable : MonoBehaviour {
	public float moveSmoothTime = 0.1f;
	private Vector3 moveVelocity = Vector3.zero;

	public float rotateDamp = 20.0f;
	public float maxRotateAngleX = 45.0f;
	public float maxRotateAngleZ = 45.0f;
	private Vector3 mouseMoveDelta = Vector3.zero;
	private Vector3 lastMousePos = Vector3.zero;
	private Quaternion initialRotation;

	private bool isPicked;
	private float recoverTime = 0.1f;
	private float recoverTimer;

	void Update () {
		// mouse button down
		if (Input.GetMouseButtonDown (0)) {
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit rh;
			if (Physics.Raycast(r, out rh) && rh.transform.gameObject == gameObject) {
				isPicked = true;
			}
			lastMousePos = Input.mousePosition;
			
			// A click during the recovery window snaps back to the saved rotation instead of
			// saving the half-restored one.
			if (recoverTimer > 0) {
				// keep restore rotation while re-click
				transform.rotation = initialRotation;
			} else {
				initialRotation = transform.rotation;
			}
		}
		
		// mouse button up
		if (Input.GetMouseButtonUp (0)) {
			isPicked = false;
			recoverTimer = recoverTime;
		}
		
		// recovering rotation
		if (recoverTimer > 0) {
			// t grows toward 1 as the timer runs out. With the 0.1 s recover time and 0.05 s left,
			// t is 0.5.
			transform.rotation = Quaternion.Slerp (transform.rotation, initialRotation, 1.0f-(recoverTimer/recoverTime));
			recoverTimer -= Time.deltaTime;
		}
		
		// drag dont move
		if (isPicked) {
			// move & rotate
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			// Plane(Vector3.down, y) holds the points whose y equals the object's y, so the drag
			// keeps the object's height.
			Plane p = new Plane(Vector3.down, transform.position.y);
			float distance;
			
			if (p.Raycast(r, out distance)) {
				Vector3 dest = r.GetPoint(distance);
				transform.position = Vector3.SmoothDamp(transform.position, dest, ref moveVelocity, moveSmoothTime);
				
				mouseMoveDelta = Input.mousePosition - lastMousePos;
				lastMousePos = Input.mousePosition;
				mouseMoveDelta.x = Mathf.Clamp (mouseMoveDelta.x, -50.0f, 50.0f);
				mouseMoveDelta.y = Mathf.Clamp (mouseMoveDelta.y, -50.0f, 50.0f);
				
				// rotate
				float rotZ = (-maxRotateAngleZ * mouseMoveDelta.x) / 50.0f;
				float rotX = (maxRotateAngleX * mouseMoveDelta.y) / 50.0f;
				Quaternion rot = Quaternion.Euler(rotX, 0.0f, rotZ) * initialRotation;
				transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * rotateDamp);
			}
		}
	}
}
