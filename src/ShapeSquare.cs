/*
 * Sets value from ShapeManager.ShapeValueEx after the base setup, then calls UpdateState;
 * OnDestroy adds nothing to Shape's.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ShapeSquare : Shape
{
    protected override void OnCreate()
    {
        base.OnCreate();
        value = ShapeManager.Instance.ShapeValueEx();
        UpdateState ();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

}
