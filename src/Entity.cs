/*
 * Base for physical game objects. It receives Unity's 2D collision and trigger callbacks for enter
 * and exit, and routes each one by the other GameObject's tag to a typed virtual hook, passing the
 * matching component fetched with GetComponent. Every hook is empty here, so subclasses such as
 * Ball override only the cases they need. Objects with any other tag are ignored. Trigger enter
 * also turns seven pocket tags into indices 1 to 7 for OnTriggerEnterWithPocket.
 */
using UnityEngine;

/// <summary>
/// 形状实体
/// </summary>
public class Entity : Node
{
    /// <summary>
    /// The tag alone picks the hook. GetComponent returns null when the tagged object lacks that
    /// component, so an override that dereferences its argument would then throw.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        switch (collision.gameObject.tag)
        {
            case "BALL":
                // The audio argument is not passed, so overrides always receive its default of
                // true.
                OnCollisionEnterWithBall(collision, collision.gameObject.GetComponent<Ball>());
                break;
            case "SHAPE":
                OnCollisionEnterWithShape(collision, collision.gameObject.GetComponent<Shape>());
                break;
            case "SCREEN":
                OnCollisionEnterWithScreen(collision);
                break;
            case "BONUS_BALL":
                OnCollisionEnterWithBonusBall(collision, collision.gameObject.GetComponent<ShapeBonusBall>());
                break;
            case "COIN":
                OnCollisionEnterWithCoin(collision, collision.gameObject.GetComponent<ShapeCoin>());
                break;
            case "PIN":
                // Pins are passed as a plain Node, so any Node-derived component on a PIN-tagged
                // object is accepted.
                OnCollisionEnterWithPin(collision, collision.gameObject.GetComponent<Node>());
                break;
        }
    }
    /// <summary>
    /// These are empty defaults, so an override calling base gets no extra behaviour.
    /// </summary>
    protected virtual void OnCollisionEnterWithBall(Collision2D collision, Ball ball, bool audio = true)
    {
    }
    protected virtual void OnCollisionEnterWithBonusBall(Collision2D collision, ShapeBonusBall bonusBall)
    {
    }
    protected virtual void OnCollisionEnterWithCoin(Collision2D collision, ShapeCoin coin)
    {
    }
    protected virtual void OnCollisionEnterWithPin(Collision2D collision, Node pin)
    {
    }
    protected virtual void OnCollisionEnterWithScreen(Collision2D collision)
    {
    }
    protected virtual void OnCollisionEnterWithShape(Collision2D collision, Shape shape)
    {
    }

    /// <summary>
    /// Exit dispatch mirrors enter for the same six tags and the same component lookups.
    /// </summary>
    protected virtual void OnCollisionExit2D(Collision2D collision)
    {
        switch (collision.gameObject.tag)
        {
            case "BALL":
                OnCollisionExitWithBall(collision, collision.gameObject.GetComponent<Ball>());
                break;
            case "SHAPE":
                OnCollisionExitWithShape(collision, collision.gameObject.GetComponent<Shape>());
                break;
            case "SCREEN":
                OnCollisionExitWithScreen(collision);
                break;
            case "BONUS_BALL":
                OnCollisionExitWithBonusBall(collision, collision.gameObject.GetComponent<ShapeBonusBall>());
                break;
            case "COIN":
                OnCollisionExitWithCoin(collision, collision.gameObject.GetComponent<ShapeCoin>());
                break;
            case "PIN":
                OnCollisionExitWithPin(collision, collision.gameObject.GetComponent<Node>());
                break;
        }
    }
    protected virtual void OnCollisionExitWithBall(Collision2D collision, Ball ball)
    {
    }
    protected virtual void OnCollisionExitWithBonusBall(Collision2D collision, ShapeBonusBall bonusBall)
    {
    }
    protected virtual void OnCollisionExitWithCoin(Collision2D collision, ShapeCoin coin)
    {
    }
    protected virtual void OnCollisionExitWithPin(Collision2D collision, Node pin)
    {
    }
    protected virtual void OnCollisionExitWithScreen(Collision2D collision)
    {
    }
    protected virtual void OnCollisionExitWithShape(Collision2D collision, Shape shape)
    {
    }

    /// <summary>
    /// 创建逻辑函数
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
    }

    /// <summary>
    /// 销毁逻辑函数
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Pocket tags become indices: PINBALL_BONUS is 1, the three diamond tags are 2 to 4, and
    /// POCKET_5 to POCKET_7 are 5 to 7. No collider or component reaches the hook for them.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "BALL":
                OnTriggerEnterWithBall(collider, collider.gameObject.GetComponent<Ball>());
                break;
            case "SHAPE":
                OnTriggerEnterWithShape(collider, collider.gameObject.GetComponent<Shape>());
                break;
            case "SCREEN":
                OnTriggerEnterWithScreen(collider);
                break;
            case "BONUS_BALL":
                OnTriggerEnterWithBonusBall(collider, collider.gameObject.GetComponent<ShapeBonusBall>());
                break;
            case "COIN":
                OnTriggerEnterWithCoin(collider, collider.gameObject.GetComponent<ShapeCoin>());
                break;
            case "PINBALL_BONUS": // 彩票
                OnTriggerEnterWithPocket(1);
                break;
            case "PINBALL_DIAMOND20": // 20钻
                OnTriggerEnterWithPocket(2);
                break;
            case "PINBALL_DIAMOND40": // 40钻
                OnTriggerEnterWithPocket(3);
                break;
            case "PINBALL_DIAMOND100": // 100钻
                OnTriggerEnterWithPocket(4);
                break;
            case "POCKET_5":
                OnTriggerEnterWithPocket(5);
                break;
            case "POCKET_6":
                OnTriggerEnterWithPocket(6);
                break;
            case "POCKET_7":
                OnTriggerEnterWithPocket(7);
                break;
        }
    }
    protected virtual void OnTriggerEnterWithBall(Collider2D collider, Ball ball)
    {
    }
    protected virtual void OnTriggerEnterWithBonusBall(Collider2D collider, ShapeBonusBall bonusBall)
    {
    }
    protected virtual void OnTriggerEnterWithCoin(Collider2D collider, ShapeCoin coin)
    {
    }
    /// <summary>
    /// Receives only the index, so an override cannot tell which collider or object was entered.
    /// </summary>
    protected virtual void OnTriggerEnterWithPocket(int index)
    {
    }
    protected virtual void OnTriggerEnterWithScreen(Collider2D collider)
    {
    }
    protected virtual void OnTriggerEnterWithShape(Collider2D collider, Shape shape)
    {
    }

    /// <summary>
    /// Trigger exit handles only five tags, so leaving a pinball or pocket trigger calls no hook.
    /// </summary>
    protected virtual void OnTriggerExit2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "BALL":
                OnTriggerExitWithBall(collider, collider.gameObject.GetComponent<Ball>());
                break;
            case "SHAPE":
                OnTriggerExitWithShape(collider, collider.gameObject.GetComponent<Shape>());
                break;
            case "SCREEN":
                OnTriggerExitWithScreen(collider);
                break;
            case "BONUS_BALL":
                OnTriggerExitWithBonusBall(collider, collider.gameObject.GetComponent<ShapeBonusBall>());
                break;
            case "COIN":
                OnTriggerExitWithCoin(collider, collider.gameObject.GetComponent<ShapeCoin>());
                break;
        }
    }
    protected virtual void OnTriggerExitWithBall(Collider2D collider, Ball ball)
    {
    }
    protected virtual void OnTriggerExitWithBonusBall(Collider2D collider, ShapeBonusBall bonusBall)
    {
    }
    protected virtual void OnTriggerExitWithCoin(Collider2D collider, ShapeCoin coin)
    {
    }
    protected virtual void OnTriggerExitWithScreen(Collider2D collider)
    {
    }
    protected virtual void OnTriggerExitWithShape(Collider2D collider, Shape shape)
    {
    }

    /// <summary>
    /// 主循环函数
    /// </summary>
    protected override void Update()
    {
        // Only forwards to Node.Update; subclasses overriding Update need to call base to keep
        // that per-frame work running.
        base.Update();
    }
}
