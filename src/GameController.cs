/*
 * Turns a one-finger touch drag into an aim direction and, on release, launches balls along it.
 * Update reads touch 0 each frame while the controller is enabled. Began shows the control line
 * from a fixed origin at x 0 and the ball start height, Moved re-aims it, and Ended either cancels
 * or calls FinishTouched. FinishTouched disables input and fires one ball or a timed chain of
 * balls, reading the shared controlPosition field. SetEnableController must be called again before
 * the next shot is taken.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 点击屏幕控制
/// </summary>
public class GameController : Entity
{
    public static GameController Instance { get; private set; }

    [Header("control line")]
    public ControlLine line;

	[Header("UI Canvas")]
    public Canvas uiCanvas;

    [Space]
    public float offsetY = 96;

    /// <summary>
    /// Count of balls still to launch in the current shot, shared by every spawn callback of that
    /// shot.
    /// </summary>
    protected int ballsLeft;

    private bool isEnableController;
    private Vector2 beganPosition;
    private Vector2 movedPosition;
    private Vector2 endedPosition;
    private Vector2 controlPosition;

    /// <summary>
    /// Singleton setup: a second instance destroys its own GameObject, so the first one kept across
    /// scene loads stays in Instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

	/// <summary>
	/// Empty override, so Entity's Start is not run for this component.
	/// </summary>
	protected override void Start() {}

	// Update is called once per frame
	protected override void Update()
	{
		// Any new touch refreshes the idle timestamp, even while aiming is disabled.
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				SDKManager.Instance.noOpStartTime = TimeUtils.GetTimeStamp ();
			}
		}

        if (isEnableController && Input.touchCount > 0)
        {
            // 点击屏幕开始滑动
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // 如果点击了UI区域，那么隐藏掉UI
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    line.Hide();
                    return;
                }

                var p = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                // The aim origin is not the touch point but the ball launch height at x 0.
                beganPosition = new Vector2(0, Controller.Instance.ballsStartPositionY);

                line.Show();

                // 将屏幕的位置坐标转换到gameobjects的矩阵坐标
                controlPosition = new Vector2(p.x - beganPosition.x, -(p.y - beganPosition.y));
                controlPosition.Normalize();

                var angle = Math.Rad2Deg(Math.Atan2(controlPosition.x, controlPosition.y));
                line.SetRotation(angle);
            }
            // 开始滑动
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (!line.IsShow())
                {
                    return;
                }
                
                var p = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                // Clamping y to the start height keeps controlPosition.y at zero or above while
                // dragging.
                p.y = p.y > Controller.Instance.ballsStartPositionY ? Controller.Instance.ballsStartPositionY : p.y;
                movedPosition = new Vector2(p.x, p.y);

                // 将屏幕的位置坐标转换到gameobjects的矩阵坐标
                controlPosition = new Vector2(movedPosition.x - beganPosition.x, -(movedPosition.y - beganPosition.y));
                controlPosition.Normalize();

                var angle = Math.Rad2Deg(Math.Atan2(controlPosition.x, controlPosition.y));
                line.SetRotation(angle);
            }
            // 滑动结束
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (!line.IsShow())
                {
                    return;
                }

                var p = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                endedPosition = new Vector2(p.x, p.y);

                // 将屏幕的位置坐标转换到gameobjects的矩阵坐标
                controlPosition = new Vector2(endedPosition.x - beganPosition.x, -(endedPosition.y - beganPosition.y));

                // Ended does not clamp, so releasing above the start height makes y negative and
                // cancels the shot, leaving the controller enabled; with start y -4, a release at
                // y -3 gives y = -1.
                if (controlPosition.y < 0)
                {
                    
                    line.Hide();
                    return;
                }


                controlPosition.Normalize();

                var angle = Math.Rad2Deg(Math.Atan2(controlPosition.x, controlPosition.y));
                line.SetRotation(angle);

                // 触摸结束
                FinishTouched();
            }
        }
    }

    /// <summary>
    /// Raycasts only the given canvas, which must carry a GraphicRaycaster, and reports whether any
    /// UI graphic lies under the screen point.
    /// </summary>
    private bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        var eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = screenPosition;
        var graphicRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
        var results = new System.Collections.Generic.List<RaycastResult>();
        graphicRaycaster.Raycast(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public void FinishTouched()
    {
        // 释放球后就隐藏掉射线UI
        line.Hide();
        // Disabling first stops Update from starting another aim or overwriting controlPosition
        // while the spawned balls below still read it.
        SetEnableController(false);

        // 连击次数清零
        ScoreManager.Instance.ResetScoreOneShoot();
        if (Controller.Instance.GameState == Game_State.GAME_ST_PLAYING) {
			UIManager.Instance.speedUpBtnTime = TimeUtils.GetTimeStamp ();
            UIManager.Instance.isCanUseItem = false;
			// 开始游戏
			BallManager.Instance.ballsPool.Element(0).SetSimulate(true);
			BallManager.Instance.ballsPool.Element(0).SetGravityScale(0);
			// The y is negated back, so the velocity's y shares the sign of release minus origin
			// in world space.
			BallManager.Instance.ballsPool.Element(0).SetVelocity(Controller.Instance.ballsStartImpulseX * controlPosition.x,
				Controller.Instance.ballsStartImpulseY * controlPosition.y * -1);

            // 球的数量
            ballsLeft = BallManager.Instance.BallCounter;
			// Ball 0 is already launched, so the counter is decremented first: with BallCounter 3
			// the text shows x2, the next two spawns show x1 and then fade it; with 1 or fewer the
			// else branch fades it at once.
			if ((--ballsLeft) > 0)
			{
				BallManager.Instance.ballsText.SetText("x" + ballsLeft);

				Sequence(Delay(0.1f), Finish(() =>
				{
					var ball = BallManager.Instance.ballsPool.Create();
					ball.SetSimulate(false);
					ball.SetScale(0);
					ball.SetGravityScale(0);
					// Each spawned ball stays unsimulated at scale 0 until ball.Scale(0.3f, 1)
					// finishes, and only then is launched with the same aim.
					ball.Sequence(ball.Scale(0.3f, 1), ball.Finish(() =>
					{
						// ballsLeft is shared by every spawned ball, so each finished grow step
						// takes one off; the last one fades the counter text instead of updating
						// it.
						if ((--ballsLeft) > 0)
						{
							BallManager.Instance.ballsText.SetText("x" + ballsLeft);
						}
						else
						{
							BallManager.Instance.ballsText.Sequence(BallManager.Instance.ballsText.Fade(0.2f, 0), BallManager.Instance.ballsText.Delay(0.1f), BallManager.Instance.ballsText.Finish(() =>
							{
								UIManager.Instance.ShowGuardUI(1);
							}));
						}

						ball.SetSimulate(true);
						ball.SetVelocity(Controller.Instance.ballsStartImpulseX * controlPosition.x,
						Controller.Instance.ballsStartImpulseY * controlPosition.y * -1);
					}));

				}), Delay(0.3f), Name("GameController.tween.action"), Loops(BallManager.Instance.BallCounter - 1, LoopType.Restart));
			}
			else
			{
				BallManager.Instance.ballsText.Sequence(BallManager.Instance.ballsText.Fade(0.2f, 0), BallManager.Instance.ballsText.Delay(0.1f), BallManager.Instance.ballsText.Finish(() =>
				{
					UIManager.Instance.ShowGuardUI(1);
				}));
			}
		} else if (Controller.Instance.GameState == Game_State.GAME_ST_PINBALL) {
			BallManager.Instance.ballsPool.Element(0).SetSimulate(true);
			BallManager.Instance.ballsPool.Element(0).SetGravityScale(0);
			BallManager.Instance.ballsPool.Element(0).DisableTrail();
			BallManager.Instance.ballsPool.Element(0).SetVelocity(Controller.Instance.ballsStartImpulseX * controlPosition.x,
				Controller.Instance.ballsStartImpulseY * controlPosition.y * -1);
			BallManager.Instance.ballsText.Sequence(BallManager.Instance.ballsText.Fade(0.2f, 0));
		}
		Controller.Instance.HideTip();
    }

	/// <summary>
	/// Item use is tied to the input flag, so enabling aiming also re-enables items.
	/// </summary>
	public void SetEnableController(bool enable) {
		UIManager.Instance.isCanUseItem = enable;
		isEnableController = enable;
	}

	/// <summary>
	/// Mouse clicks refresh the same idle timestamp as touches do.
	/// </summary>
	private void OnGUI() {
		if (Event.current.type == EventType.MouseDown) {
			SDKManager.Instance.noOpStartTime = TimeUtils.GetTimeStamp ();
		}
	}
}
