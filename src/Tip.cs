/*
 * Shows the drag hint. On creation the finger starts at (-260, -45) and sweeps 520 units right and
 * back, linear each way, repeating via Loops(-1). Start replaces the sprite with
 * GameSpriteManager's "drag" sprite when one exists.
 */
using UnityEngine;
using DG.Tweening;

public class Tip : Node {
    public Node finger;

    protected override void OnCreate()
    {
        base.OnCreate();

        finger.StopTweens();

        finger.SetPosition(-260, -45);

        finger.Sequence(
            finger.MoveBy(2, 520).SetEase(Ease.Linear),
            finger.MoveBy(2, -520).SetEase(Ease.Linear),
            finger.Loops(-1)
        );
    }

    protected override void Start()
    {
        base.Start();

        if (GameSpriteManager.GetInstance().GetSprite("drag") != null)
        {
            GetComponent<SpriteRenderer>().sprite = GameSpriteManager.GetInstance().GetSprite("drag");
        }
    }
}
