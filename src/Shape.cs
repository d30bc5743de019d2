/*
 * A breakable block whose value counts the hits it has left, drawn on a ShapeText taken from the
 * pool. Each ball hit bounces and pulses the block and its text, then lowers value. Below zero or
 * at zero the block is destroyed and the environment shakes; otherwise it is recoloured and
 * relabelled. While playing, FixedUpdate keeps the text over the block. It ends the game when a
 * created block reaches 30 units under finishPositionY after moveOver. It also starts a looping
 * flash and shake once the block is within 172 units.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Shape : Entity
{
    protected bool isWarning = false;

    protected ShapeText text;

    /// <summary>
    /// When isWarning is set it stays set until OnCreate clears it, so each creation gets only one
    /// warning.
    /// </summary>
    [HideInInspector]  public Vector2 Index;

    [HideInInspector] public int value;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if(text)
        {
            text.transform.localScale = Vector3.one;
            // The text copies this block's local x and y, sits 10 units lower in z, and has its
            // scale forced to one every step.
            text.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 10);
        }
        Game_State gameState = Controller.Instance.GameState;
        if(gameState == Game_State.GAME_ST_PLAYING)
        {
            if(states.create && ShapeManager.Instance.moveOver)
            {
                if(transform.position.y >= Controller.Instance.finishPositionY - 30)
                {
                    Controller.Instance.OnGameOver();
                }
            }
            if (!isWarning)
            {
                if (transform.position.y > Controller.Instance.finishPositionY - 142 - 30)
                {
                    isWarning = true;
                    // The check on "tween.action" keeps a second warning loop from being stacked
                    // onto one that is already running.
                    if (GetTween("tween.action") == null)
                    {
                        Spawn
                            (
                                Sequence
                                (
                                    Color(0.1d, (GetColor().r + 1) * 0.9d, (GetColor().g + 1) * 0.9d, (GetColor().b + 1) * 0.9d, 1f),
                                    Color(0.21d, GetColor().r, GetColor().g, GetColor().b, 1f),
                                    Loops(-1, LoopType.Restart),
                                    Name("tween.action")
                                ),
                                Sequence
                                (
                                    Shake(0.2d, 10d, 40d, 100d, true),
                                    Shake(0.2d, 10d, 40d, 100d, true),
                                    Shake(0.2d, 10d, 40d, 100d, true),
                                    Loops(-1, LoopType.Restart),
                                    Name("tween.action1")
                                )
                            );
                    }
                    
                    
                }
            }
            
        }
    }

    protected override void OnCollisionEnterWithBall(Collision2D collision, Ball ball, bool audio = true)
    {
        base.OnCollisionEnterWithBall(collision, ball, audio);

        // The direction points from the ball to the block, so the 30-unit nudge pushes the block
        // away from the hit and then back.
        Vector2 direction = new Vector2(transform.position.x - ball.transform.position.x, transform.position.y - ball.transform.position.y);

        double distance = 30;

        direction.Normalize();

        Spawn
        (
            Sequence
            (
                MoveBy(0.05d, direction.x * distance, direction.y * distance).SetEase(Ease.InSine),
                MoveBy(0.1d, direction.x * -distance, direction.y * -distance).SetEase(Ease.InSine)
            ),
            Sequence
            (
                Scale(0.1d, 1.2d),
                Scale(0.15d, 1f)
            )
        );
        if(text != null)
        {
            // The text turns white on impact and goes back to black after 0.1s. It moves with the
            // block's knock and pulse so the two stay together.
            text.SetColor(1, 1, 1);
            text.Spawn
            (
                text.Sequence
                (
                    text.Delay(0.1d),
                    text.Finish(delegate { text.SetColor(0, 0, 0); })
                ),
                text.Sequence
                (
                    text.MoveBy(0.05d, direction.x * distance, direction.y * distance).SetEase(Ease.InSine),
                    text.MoveBy(0.1d, direction.x * -distance, direction.y * -distance).SetEase(Ease.InSine)
                ),
                text.Sequence
                (
                    text.Scale(0.1d, 1.2d),
                    text.Scale(0.15d, 1f)
                )
            );
        }
        value--;
        // When audio is false, as coins pass it, no score is added and no sound plays, but the
        // vibration still fires.
        if(audio == true) ScoreManager.Instance.AddScore (1, true);
        if (value <= 0)
        {
            Destroy ();
            ShapeManager.Instance.ShowDestroy(transform.position);
            // Once the shake ends, the environment's x is reset to 0 and its z to -10.
            Controller.Instance.environment.Sequence(Controller.Instance.environment.Shake(0.2d, 30d, 100d, 100d, true), Controller.Instance.environment.Finish(delegate { Controller.Instance.environment.SetPositionX(0d); Controller.Instance.environment.SetPositionZ(-10d); }));
            if(audio == true) SoundManager.Instance.Play (SoundManager.Instance.hitShapeSound.clip, 1f);
            SDKManager.Instance.U2M_Vibrator(SDKManager.VIBRATOR_HEAVY);
        }
        else
        {
            UpdateState ();
            if(audio == true) SoundManager.Instance.PlaySound (SoundManager.Instance.destroyShapeSound, true);
            SDKManager.Instance.U2M_Vibrator(SDKManager.VIBRATOR_LIGHT);
        }
    }

    protected override void OnCollisionEnterWithCoin(Collision2D collision, ShapeCoin coin)
    {
        base.OnCollisionEnterWithCoin(collision, coin);
    }

    protected override void OnCreate()
    {
        base.OnCreate ();
        OnCreateText();
        SetScale (1);
        SetParent (Controller.Instance.environment);
        // The warning flag is cleared here because pooled blocks are created again after an
        // earlier warning.
        isWarning = false;
    }

    protected virtual void OnCreateText()
    {
        // The cast assumes the shape text pool's prefab holds a ShapeText.
        text = (ShapeText) ShapeManager.Instance.shapeTextPool.Create ();
        text.SetParent (Controller.Instance.environment);
        text.SetColor (0, 0, 0);
        text.SetScale (0);
    }

    protected override void OnDestroy()
    {

        base.OnDestroy();
        
        if (text != null) 
        {
            // The label goes back to its own pool together with the block.
            text.Destroy ();
        }
    }

    public virtual void UpdateState ()
    {
        UpdateColor ();

        if (text != null) 
        {
            text.SetText (value.ToString ());
        }
    }

    public virtual void SetValue (int value)
    {
        this.value = value;
    }

    public virtual void UpdateColor ()
    {
        // Each step of three values moves the hue 20 degrees, and the remainder moves the
        // saturation 40. For example, value 7 gives hue 40/359 and saturation 100/255, and value 3
        // gives hue 0 and saturation 180/255. The hue stops rising at 320 from value 49 upward.
        int hueStep = (value - 1) / 3;
        int saturationStep = (value - 1) % 3;
        float hue = (20 * hueStep) >= 320 ? 320 :  (20 * hueStep);
        float saturation = (100 + saturationStep * 40) >= 180 ? 180 : (100 + saturationStep * 40);
        hue = hue / 359;
        saturation = saturation / 255;
        float brightness = 1;

        SetColor(UnityEngine.Color.HSVToRGB(hue, saturation, brightness));
    }
}
