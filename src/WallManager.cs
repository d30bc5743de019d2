/*
 * Places four 1-unit-thick box colliders just outside the visible screen edges, once, at Start.
 * The screen's top-right corner in world space supplies the half-width and half-height. This
 * matches the view when the main camera is centred on the origin.
 */
using UnityEngine;

public class WallManager : MonoBehaviour {

	[Header("Up Wall")]
	public BoxCollider2D upWall;

	[Header("Down Wall")]
	public BoxCollider2D downWall;

	[Header("Left Wall")]
	public BoxCollider2D leftWall;

	[Header("Right Wall")]
	public BoxCollider2D rightWall;

	private Vector3 screenToWorldPoint;

	void Start () {
        ResetWall();
    }
	
	void Update () {}

	void ResetWall(){
		screenToWorldPoint = Camera.main.ScreenToWorldPoint (new Vector2(Screen.width, Screen.height));

        upWall.size = new Vector2(screenToWorldPoint.x * 2, 1);
		downWall.size = new Vector2(screenToWorldPoint.x * 2, 1);
		// The side walls are three screen heights tall, reaching well above and below the view.
		leftWall.size = new Vector2(1, screenToWorldPoint.y * 2 * 3);
		rightWall.size = new Vector2(1, screenToWorldPoint.y * 2 * 3);

		// Each wall is moved outward by half its thickness so its inner face lies on the screen
		// edge. For example, x = 360 puts the right wall's centre at 360.5, so it spans 360 to
		// 361.
		upWall.transform.position = new Vector3(0, screenToWorldPoint.y + upWall.size.y / 2, 0);
		downWall.transform.position = new Vector3(0, -screenToWorldPoint.y - downWall.size.y / 2, 0);
		leftWall.transform.position = new Vector3(-screenToWorldPoint.x - leftWall.size.x / 2, 0, 0);
		rightWall.transform.position = new Vector3(screenToWorldPoint.x + rightWall.size.x / 2, 0, 0);
    }
}
