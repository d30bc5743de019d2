/*
 * Drives one game ball. On creation it takes the shop skin, resets its hit counters and starts at
 * the Controller's start point with physics on. While playing, FixedUpdate bounds its horizontal
 * speed, and the collision hooks inherited from Entity count hits and push it away from whatever
 * it struck. Leaving the screen feeds BallManager and the shape time scale, or hands control back
 * to Controller.OnPinBall in pinball mode.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 小球
/// </summary>
public class Ball : Entity
{
    /// <summary>
    /// Counts hits on balls, shapes and coins only; a ball that leaves the screen with this still
    /// at 0 is counted as free.
    /// </summary>
    protected int hitsWithShapes = 0; // 小球碰撞形状次数
    protected int hits = 0; // 小球碰撞次数
    /// <summary>
    /// Multiplies both horizontal speed bounds in FixedUpdate: 1 after a ball, shape or coin hit,
    /// and 1.5 after a screen-edge hit.
    /// </summary>
    protected float clampFactor = 1f;

    protected override void OnCreate()
    {
        base.OnCreate();

        // 换皮肤
        ChangeSprite(ShopManager.Instance.GetBallSpriteById(StoreManager.Instance.UsedBallId));

        hits = 0;
        hitsWithShapes = 0;

        // 激活拖尾组件
        EnableTrail(true);

        // 初始化位置
        SetPosition(Controller.Instance.ballsStartPositionX, Controller.Instance.ballsStartPositionY);

        // 开启物理
        SetSimulate(true);

        SetParent(null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        Game_State state = Controller.Instance.GameState;
        if (state == Game_State.GAME_ST_PLAYING)
        {
            // Acts only once gravity scale is positive, and every collision hook sets it to 1.
            if (GetGravityScale() > 0)
            {
                // The bounds are ten times wider until the first hit; with MinX 200 and MaxX 300
                // they are -2000..3000 before any hit, -300..450 after a screen hit and -200..300
                // after a shape hit.
                SetVelocity(
                    Math.Range(GetVelocityX(), -Controller.Instance.ballsVelocityMinX * (hits <= 0 ? 10 : 1) * clampFactor, Controller.Instance.ballsVelocityMaxX * (hits <= 0 ? 10 : 1) * clampFactor),
                    GetVelocityY()
                );
            }
        }
    }

    protected override void OnCollisionEnterWithBall(UnityEngine.Collision2D collision, Ball ball, bool audio = true)
    {
        base.OnCollisionEnterWithBall(collision, ball);

        ++hits;
        ++hitsWithShapes;
        clampFactor = 1f;

        SetGravityScale(1);

        // delta is the unit vector from the other ball's centre to this one, so a ball struck from
        // directly below gets delta (0, 1) and a Y velocity of ballsShapeCollisionVelocityY; X is
        // Math.Max of the scaled push and the current X velocity.
        UnityEngine.Vector2 delta = new UnityEngine.Vector2(transform.position.x - ball.transform.position.x, transform.position.y - ball.transform.position.y);
        delta.Normalize();
        SetVelocity(
            Math.Max(Controller.Instance.ballsShapeCollisionVelocityX * delta.x, GetVelocityX()),
            Controller.Instance.ballsShapeCollisionVelocityY * delta.y
        );
    }

    protected override void OnCollisionEnterWithScreen(UnityEngine.Collision2D collision)
    {
        base.OnCollisionEnterWithScreen(collision);

        ++hits;
        // This counts as a hit but not as a shape hit, and it widens the horizontal bounds by 1.5.
        clampFactor = 1.5f;

        SetGravityScale(1);
    }

    protected override void OnCollisionEnterWithShape(UnityEngine.Collision2D collision, Shape shape)
    {
        base.OnCollisionEnterWithShape(collision, shape);

        ++hits;
        ++hitsWithShapes;
        clampFactor = 1f;

        SetGravityScale(1);

        UnityEngine.Vector2 delta = new UnityEngine.Vector2(transform.position.x - shape.transform.position.x, transform.position.y - shape.transform.position.y);
        delta.Normalize();

        SetVelocity(
            Math.Max(Controller.Instance.ballsShapeCollisionVelocityX * delta.x, GetVelocityX()),
            Controller.Instance.ballsShapeCollisionVelocityY * delta.y
        );
    }

    protected override void OnCollisionEnterWithCoin(UnityEngine.Collision2D collision, ShapeCoin coin)
    {
        base.OnCollisionEnterWithCoin(collision, coin);

        ++hits;
        ++hitsWithShapes;
        clampFactor = 1f;

        SetGravityScale(1);

        RigidbodyType2D rigidbody = coin.GetBodyType();
        // Only static coins get the push; with other coins the velocity from the physics step
        // stays as it is.
        if (rigidbody == RigidbodyType2D.Static)
        {
            UnityEngine.Vector2 delta = new UnityEngine.Vector2(transform.position.x - coin.transform.position.x, transform.position.y - coin.transform.position.y);
            delta.Normalize();
            SetVelocity(
                Math.Max(Controller.Instance.ballsShapeCollisionVelocityX * delta.x, GetVelocityX()),
                Controller.Instance.ballsShapeCollisionVelocityY * delta.y
            );
        }
    }

    protected override void OnCollisionEnterWithPin(UnityEngine.Collision2D collision, Node pin)
    {
        base.OnCollisionEnterWithPin(collision, pin);

        // Pins change neither counter nor clampFactor.
        SetGravityScale(1);

        SoundManager.Instance.Play(SoundManager.Instance.btnClickSound.clip, 1f, 1f);

        // Stops the pin's running tweens before starting a Scale step to 1.5 followed by one back
        // to 1.
        pin.StopTweens();
        pin.Sequence(new Tween[] {
            pin.Scale(0, 1.5),
            pin.Scale(0.1, 1)
        });
    }

    protected override void OnTriggerEnterWithScreen(UnityEngine.Collider2D collider)
    {
        base.OnTriggerEnterWithScreen(collider);

        // The ball is destroyed on leaving the screen in every state, and the state checks below
        // decide what follows.
        Destroy(true);

        if (Controller.Instance.GameState == Game_State.GAME_ST_PLAYING)
        {
            if (hitsWithShapes <= 0)
            {
                // From the fourth free ball onward (free > 3), each free ball raises the shape
                // time scale to Time.timeScale plus 0.05.
                if (++BallManager.Instance.free > 3)
                {
                    ShapeManager.Instance.ChangeTimeScale(UnityEngine.Time.timeScale + 0.05f);
                }
            }
            // When the pool count reads 0, guard UI 2 is shown and ShapeManager.Create(0) runs,
            // the same call that OnGameRelive makes.
            if (BallManager.Instance.ballsPool.Count() == 0)
            {
                UIManager.Instance.ShowGuardUI(2);
                ShapeManager.Instance.Create(0);
            }
        }
        else if (Controller.Instance.GameState == Game_State.GAME_ST_PINBALL)
        {
            // In pinball mode each exiting ball re-enters OnPinBall, which creates the next ball
            // while the counter is positive.
            Controller.Instance.OnPinBall();
        }
    }

    protected override void OnTriggerEnterWithPocket(int index)
    {
        // 彩票走, 减少PINBALL模式弹珠数量
        PinBallManager.Instance.SubPinBallCounter();

        // 彩票, 金币音效
        SoundManager.Instance.Play(SoundManager.Instance.pickCoinSound.clip, 1f, 1f);

        // SubPinBallCounter above runs for every pocket. Index 1 adds one back, indices 2 to 4
        // grant 20, 40 or 100 diamonds with a tip, and any other index gets only the sound.
        switch (index)
        {
            case 1: // 彩票
                // 增加PINBALL模式弹珠数量
                PinBallManager.Instance.AddPinBallCounter(1);
                break;
            case 2: // 20钻
                DiamondManager.Instance.AddDiamond(20);
                UIManager.Instance.ShowTipUI(string.Format(MultiLaguageString.tip_add_diamonds, 20));
                break;
            case 3: // 40钻
                DiamondManager.Instance.AddDiamond(40);
                UIManager.Instance.ShowTipUI(string.Format(MultiLaguageString.tip_add_diamonds, 40));
                break;
            case 4: // 100钻
                DiamondManager.Instance.AddDiamond(100);
                UIManager.Instance.ShowTipUI(string.Format(MultiLaguageString.tip_add_diamonds, 100));
                break;
            default:
                break;
        }
    }
}
