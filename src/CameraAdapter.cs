/*
 * Fits an orthographic camera to the screen so that at least 720 world units of width stay
 * visible, and reports the view's size as bounds. Adapter runs from Awake on the camera this
 * component sits on. Adapter_01 makes the same check, using Screen size and the current
 * orthographic size. GetCameraBounds reads Camera.main.
 */
using UnityEngine;

//摄像头适应
public class CameraAdapter : MonoBehaviour {

	void Awake () {
		Adapter();
	}

    void OnEnable(){
    }

    void Update()
    {
    }

    //
    // 根据屏幕分辨率自动调整相机Orthographic size 参数
    //
    public void Adapter(){
		//目标宽高比（16：9）的高（1） 除以宽（16）
		float targetaspect = 9.0f / 16.0f;

		Camera camera = this.GetComponent <Camera> ();

		float aspect = camera.aspect;

		//08-15 如果屏幕高度有盈余或者宽高比大于默认宽高（获取的 aspect 是实际的宽高比，是 4:3 5:3 9:16 等等），则根据、修改相机的 orthographic 实现相同宽度，修改高度
		if (aspect < targetaspect) {
			// The visible width is 2 * size * aspect, so a size of 360 / aspect keeps it at 720.
			// For example, aspect 0.45 gives size 800. Only screens narrower than 9:16 (0.5625)
			// are changed.
			camera.orthographicSize = 360 / aspect;
		}
	}

    //
    // 根据屏幕分辨率自动调整相机Orthographic size 参数
    //
    public void Adapter_01()
    {
        //是实际的宽高比，是 4:3 5:3 9:16 等等
        float aspect = Screen.width * 1.0f / (Screen.height * 1.0f);

        float orthographicSize = GetComponent<Camera>().orthographicSize;

        //保持宽度相同的情况下,屏幕宽度
        float cameraShowWidth =  2 * orthographicSize * aspect;

        //不补充下边背景，继续延长上界和下界
        if (cameraShowWidth < 720f)
        {
            // This runs only when the visible width is under 720, so wider screens keep their
            // size.
            orthographicSize = 360 / aspect;

            GetComponent<Camera>().orthographicSize = orthographicSize;
        }
    }

    //
    // 获取相机边界
    //
    public Bounds GetCameraBounds(){
		float screenAspect = (float)Screen.width / Screen.height;

		float cameraHeight = Camera.main.orthographicSize * 2;

		// The bounds are centred on the world origin, not on the camera's position, and their
		// width is the height times the screen aspect.
		Bounds bounds = new Bounds(
			new Vector3(0.0f, 0.0f, 0.0f), 
			new Vector3(cameraHeight * screenAspect, cameraHeight, 0));

		Debug.Log (">>>>>>>> " + bounds + ".." + bounds.min + ".." + bounds.max);

		return bounds;
	}

}
