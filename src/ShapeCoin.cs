using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// A bobbing pickup with no label and no colour change, whose value is set by Math.Random(2, 5). A
/// ball hit counts only while the rigidbody is Static. It then adds one diamond, shows the gain and
/// runs Shape's hit with audio false, so no score or hit sound. It is removed with a destroy effect
/// at the finish line, never ending the game.
/// </summary>
public class ShapeCoin : Shape
{

    protected override void OnCreate()
    {
        base.OnCreate();
        value = Math.Random(2, 5);
        Sequence
        (
            MoveBy(1, 0, -20).SetEase(Ease.InOutSine),
            MoveBy(1, 0, 20).SetEase(Ease.InOutSine),
            Loops(-1, LoopType.Restart)
        );
    }

    protected override void OnCreateText()
    {
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void FixedUpdate()
    {
        if (ShapeManager.Instance.moveOver)
        {
            if (transform.position.y > Controller.Instance.finishPositionY - 30)
            {
                
                ShapeManager.Instance.ShowDestroy(transform.position);
                Destroy();
            }
        }
    }

    public override void UpdateColor()
    {
        
    }

    protected override void OnCollisionEnterWithBall(Collision2D collision, Ball ball, bool audio = true)
    {
        RigidbodyType2D bodyType = GetBodyType();
        if (bodyType == RigidbodyType2D.Static)
        {
            DiamondManager.Instance.AddDiamond (1);
            ShapeManager.Instance.ShowDiamondAdd (transform.position);
            SoundManager.Instance.Play (SoundManager.Instance.pickCoinSound.clip, 1f);

            base.OnCollisionEnterWithBall(collision, ball, false);
        }
    }
}
