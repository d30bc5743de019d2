using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// A pickup shape with no label and no colour change. A ball entering its trigger shrinks the
/// decoration; once that ends, the pickup destroys itself, may launch a new ball from the balls
/// pool, calls OnBall(1) and plays the pick sound. FixedUpdate replaces Shape's, so this shape
/// never causes game over or the warning flash. It is counted as caught and removed once it nears
/// the finish line after moveOver. On creation it grows to full size in play, or to 0.8 otherwise.
/// </summary>
public class ShapeBonusBall : Shape
{
    [Header("BonusBall references")]
    public Node decoration;

    [Header("BonusBall settings")]
    public float newBallMinVelocityX;
    public float newBallMinVelocityY;
    public float newBallMaxVelocityX;
    public float newBallMaxVelocityY;

    protected override void OnCreate()
    {
        base.OnCreate();
        SetScale(0d);
        // The decoration pops in only after the body has finished growing, and it pulses forever
        // only if the game was playing by then.
        Sequence
        (
            Scale(0.2d, Controller.Instance.GameState == Game_State.GAME_ST_PLAYING? 1: 0.8d), 
            Finish
            (
                delegate {
                    decoration.StopTweens();
                    decoration.SetScale(0);
                    decoration.Sequence
                    (
                        decoration.Scale(0.2f, 1f),
                        decoration.Finish
                        (
                            delegate {
                                if(Controller.Instance.GameState != Game_State.GAME_ST_PLAYING) return;
                                decoration.Sequence
                                (
                                    decoration.Scale(0.1d, 0.8d),
                                    decoration.Scale(0.1d, 1f),
                                    decoration.Loops(-1, LoopType.Restart)
                                );
                            }
                        )
                    );
                }
            )
        );
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnCreateText()
    {
        
    }

    public override void UpdateColor()
    {
        
    }

    protected override void FixedUpdate()
    {
        if (ShapeManager.Instance.moveOver)
        {
            if (transform.position.y > Controller.Instance.finishPositionY - 20)
            {
                // This count is shared with ball catches, so it also moves the every-fifth sprite
                // change.
                BallManager.Instance.catchBonusBallCnt ++;
                Destroy();
            }
        }
        
    }

    protected override void OnTriggerEnterWithBall(Collider2D collider, Ball ball)
    {
        base.OnTriggerEnterWithBall(collider, ball);
        // Naming the shrink "tween.action" makes repeated triggers during the 0.1s shrink do
        // nothing.
        if (decoration.GetTween("tween.action") == null)
        {
            decoration.Sequence
            (
               decoration.Scale (0.1d, 0d),
                decoration.Name ("tween.action"),
                decoration.Finish
                (
                delegate 
                {
                    Destroy ();
                    switch (Controller.Instance.GameState)
                        {
                            case Game_State.GAME_ST_PLAYING:
                            case Game_State.GAME_ST_OVER:
                                BallManager.Instance.catchBonusBallCnt ++;
                                Node newBall = BallManager.Instance.ballsPool.Create ();
                                // The counter is raised first, so the 5th, 10th and every later
                                // fifth catch gets a random shop sprite.
                                if (BallManager.Instance.catchBonusBallCnt != 0 && BallManager.Instance.catchBonusBallCnt % 5 == 0)
                                {
                                    newBall.ChangeSprite(ShopManager.Instance.GetRandomBallSprite());
                                }
                                newBall.SetPosition (transform.position.x, transform.position.y);
                                // The horizontal speed is a bounded draw times a draw between -1
                                // and 1, so the sign and size both vary. The vertical speed comes
                                // from the Y bounds.
                                newBall.SetVelocity (Math.Random(newBallMinVelocityX, newBallMaxVelocityX) * Math.Random(-1d, 1d), Math.Random(newBallMinVelocityY, newBallMaxVelocityY));
                                newBall.SetScale(0.5f);
                                newBall.SetGravityScale(1d);
                                newBall.Sequence(newBall.Scale (0.1d, 1));
                                break;
                        }
                        // These two calls sit outside the switch, so they run in every game state.
                        BallManager.Instance.OnBall(1);
                        SoundManager.Instance.Play (SoundManager.Instance.pickBallSound.clip, 1f);
                })
            );
        }
        
    }
}
