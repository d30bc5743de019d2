/*
 * Draws a guide at the ball start point from pooled line nodes. A looping tween spawns one every
 * half second at (0, -120); each slides 400 units down over 8 seconds while it fades and shrinks,
 * then destroys itself. Update copies the time field into the timeScale of every sequence named
 * "tween", so everything runs five times faster until a parallel 2-second delay sets time to 1.
 * Hide and Show switch it by scale.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlLine : Node
{
    public Pool linePool;

    public List<Node> point;
    private bool isShow;

    /// <summary>
    /// This is the speed multiplier Update applies. At 5, the 0.5 s spawn delay passes in 0.1 s and
    /// an 8 s line move takes 1.6 s.
    /// </summary>
    protected float time = 5f;

    protected override void OnCreate()
    {
        base.OnCreate();

        SetPosition(Controller.Instance.ballsStartPositionX, Controller.Instance.ballsStartPositionY);
        Spawn(new Tween[]{
            Sequence(new Tween[]{
                Delay(2),
                Finish(()=>{
                    time = 1f;
                })
            }),
            Sequence(new Tween[]{
                Delay(0.5),
                Finish(()=>{
                    Node element = linePool.Create();
                    element.SetParent(this);

                    element.SetPositionX(0);
                    element.SetPositionY(-120);

                    element.SetScale(0);
                    element.SetFade(0);
                    // The three parallel sequences each last 8 seconds: the move, the fade of 0.2
                    // + 7.6 + 0.2, and the scale of 0.2 + 7.8. Only the move sequence destroys the
                    // element.
                    element.Spawn(new Tween[]{
                        element.Sequence(new Tween[]{
                            element.MoveBy(8f, 0, -400f).SetEase(Ease.Linear),
                            element.Name("tween"),
                            element.Finish(()=>{
                                element.Destroy(true);
                            })
                        }),
                        element.Sequence(new Tween[]{
                            element.Fade(0.2f, 1),
                            element.Delay(7.6f),
                            element.Fade(0.2f, 0),
                            element.Name("tween"),
                        }),
                        element.Sequence(new Tween[]{
                            element.Scale(0.2f, 1),
                            element.Scale(7.8f, 0.4f),
                            element.Name("tween"),
                        })
                    });
                }),
                Loops(-1),
                Name("tween")
            }),
        });

        // Hide only sets the scale to 0, so the spawning loop keeps running while the guide is
        // hidden.
        Hide();
    }

    private void move() {

        int index = 0;
        Sequence(new Tween[]{
            Delay(0.5),
            Finish(()=>{
                point[index].MoveBy(8f, 0, -400f).SetEase(Ease.Linear);
                index++;
            }),
            Loops(-1),
        });
    }

    public virtual void Hide()
    {
        isShow = false;
        SetScale(0);
    }
    public virtual void Show()
    {
        isShow = true;
        SetScale(1);
        SetRotation(0);
        SetPosition(0, Controller.Instance.ballsStartPositionY);
    }
    public bool IsShow()
    {
        return isShow;
    }

    protected override void Update()
    {
        base.Update();

        // Relies on the looping spawn sequence, named "tween" in OnCreate, existing on this node.
        GetTween("tween").timeScale = time;

        foreach (Node line in linePool.GetElements())
        {
            // Only pool elements in the create state are touched, and within them only playing
            // sequences whose id is "tween".
            if (line.states.create)
            {
                foreach (Sequence seq in line.GetTweens())
                {
                    if ("tween".Equals(seq.id) && seq.IsPlaying())
                    {
                        seq.timeScale = time;
                    }
                }
            }
        }
    }
}
