/*
 * Plays the bonus's appear animation on creation. Tweens stop and the bonus scales up from zero.
 * When that finishes, decoration pops from zero to full size and then pulses between 0.8 and 1.0
 * with Loops(-1).
 */
using UnityEngine;
using DG.Tweening;

public class PinBallBonus : Entity {

	public Node decoration;

	protected override void OnCreate(){
		base.OnCreate ();

        StopTweens();

        SetScale(0);

        Sequence(Scale(0.2, 0.8), Finish(delegate () {
            decoration.StopTweens();
            decoration.SetScale(0);
            decoration.Sequence(
                decoration.Scale(0.2, 1.0),
                decoration.Finish(delegate () { 
                    decoration.Sequence(
                        decoration.Scale(0.2, 0.8),
                        decoration.Scale(0.2, 1.0),
                        decoration.Loops(-1)
                    );
                }));
        }));
	}
}
