/*
 * Sizes the pinball scene's side and bottom background pieces to the current screen, and creates
 * or destroys two bonus entities as the object is enabled or disabled. Start reads the screen's
 * top-right corner in world space and treats its x and y as half-width and half-height. That holds
 * when the main camera is centred on the origin.
 */
using UnityEngine;

public class PinBall : MonoBehaviour {

	public Transform leftBg;
	public Transform rightBg;
	public Transform buttomBg;

	public PinBallBonus pinBallBonus01;
	public PinBallBonus pinBallBonus02;

	// Use this for initialization
	void Start () {

		float leftRightBgDrag = 5.0f;

		Vector3 screenToWorldPoint = Camera.main.ScreenToWorldPoint (new Vector2(Screen.width, Screen.height));

		//左边粗糙挡板的长度
		float leftBgWidth = screenToWorldPoint.x - 300 > 0 ? screenToWorldPoint.x - 300 : 10;
		//高度
		float leftBgHeight = screenToWorldPoint.y * 2.5f;

		//底部粗糙挡板的宽度
		float buttomBgWidth = screenToWorldPoint.x * 2.5f;
		//高度
		float buttomBgHeight = screenToWorldPoint.y - 276;

        //居中
        transform.localPosition = Vector3.zero;

        //左边粗糙挡板
		if (leftBg) {
			// All three pieces are set up inside the leftBg check, so rightBg and buttomBg are
			// sized only when leftBg is assigned.
			leftBg.localPosition = new Vector3 (-300f, 0, -95);
			if(leftBg.GetComponent<SpriteRenderer>()){
				leftBg.GetComponent<SpriteRenderer>().size = new Vector2 (leftBgWidth, leftBgHeight);
			}
			if (leftBg.GetComponent<BoxCollider2D> ()) {
				leftBg.GetComponent<BoxCollider2D> ().size = new Vector2 (leftBgWidth, leftBgHeight);
				// The offset pushes the collider outward by half its width plus leftRightBgDrag,
				// so its inner edge sits 5 units beyond the piece's position. For example, width
				// 60 gives offset -35, spanning -65 to -5.
				leftBg.GetComponent<BoxCollider2D> ().offset = new Vector2 (- leftBgWidth * 0.5f - leftRightBgDrag, 0);
			}

			rightBg.localPosition = new Vector3 (300, 0, -95);
			if(rightBg.GetComponent<SpriteRenderer>()){
				rightBg.GetComponent<SpriteRenderer>().size = new Vector2 (leftBgWidth, leftBgHeight);
			}
			if (rightBg.GetComponent<BoxCollider2D> ()) {
				rightBg.GetComponent<BoxCollider2D> ().size = new Vector2 (leftBgWidth, leftBgHeight);
				rightBg.GetComponent<BoxCollider2D> ().offset = new Vector2 (leftBgWidth * 0.5f + leftRightBgDrag, 0);
			}

			buttomBg.localPosition = new Vector3(0, -364 , -95);
			if(buttomBg.GetComponent<SpriteRenderer>()){
				buttomBg.GetComponent<SpriteRenderer>().size = new Vector2 (buttomBgWidth, buttomBgHeight);
			}
			if (buttomBg.GetComponent<BoxCollider2D> ()) {
				buttomBg.GetComponent<BoxCollider2D> ().size = new Vector2 (buttomBgWidth, buttomBgHeight);
				// Shifting the collider down by half its height puts its top edge at the piece's
				// position. For example, height 364 gives offset -182.
				buttomBg.GetComponent<BoxCollider2D> ().offset = new Vector2 (0, - buttomBgHeight * 0.5f);
			}
		}
	}

	void OnEnable(){
		// Create(true) is skipped when states.create is already set, so re-enabling does not
		// create a bonus a second time.
		if (!pinBallBonus01.states.create) {
			pinBallBonus01.Create (true);
		}

		if(!pinBallBonus02.states.create){
			pinBallBonus02.Create (true);
		}
	}

	void OnDisable(){
		pinBallBonus01.Destroy (true);
		pinBallBonus02.Destroy (true);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
