/*
 * Shows one preview copy of a given object under a spawn root, seen through a dedicated camera,
 * with a box collider acting as a drag zone. turn_on and turn_off toggle the camera and the
 * collider and reset the root's rotation. set_target and turn_off destroy the previous copy first,
 * so these methods never leave two copies.
 */
using UnityEngine;

public class CPreviewManager : CSingletonMonobehaviour<CPreviewManager>
{
	private Camera cam;
	private Transform root;
	private GameObject target;
	private BoxCollider drag_zone;

	void Awake()
	{		
		cam = transform.Find("Camera").GetComponent<Camera>();
		root = transform.Find("root_spawn");
		target = null;
		drag_zone = GetComponent<BoxCollider>();

		// Starts hidden, and turn_off relies on cam, root and drag_zone already having been looked
		// up above.
		turn_off();
	}

	public void turn_on()
	{
		cam.gameObject.SetActive(true);
		root.localEulerAngles = Vector3.zero;
		drag_zone.enabled = true;
	}

	public void turn_off()
	{
		if ( target != null )
		{
			Destroy(target);
			target = null;
		}

		cam.gameObject.SetActive(false);
		root.localEulerAngles = Vector3.zero;
		drag_zone.enabled = false;
	}
		
	public void set_target( GameObject obj )
	{
		// 정리
		if ( target != null ) 
		{
			Destroy( target );
			target = null;
		}

		GameObject copy = Object.Instantiate<GameObject>( obj, root );
		copy.transform.localPosition = Vector3.zero;
		copy.transform.localEulerAngles = new Vector3( 0f, -170f, 0f );
		copy.transform.localScale = Vector3.one;
		target = copy;
	}
}
