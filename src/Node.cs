// Global: PauseUI calls SetUpdate on Node's tweens without importing DG.Tweening.
global using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

// Base of every scripted object: the created state that pools rely on, tweens on its own
// transform or colour, and shortcuts to its transform, renderers and body.
public class Node : MonoBehaviour
{
    public class States
    {
        public bool create;
        public bool pool;
    }

    public int index;
    public Pool pool;
    public States states = new States();

    private List<Sequence> sequences = new List<Sequence>();

    private bool cached;
    private SpriteRenderer render;
    private TextMesh mesh;
    private UnityEngine.UI.Image image;
    private UnityEngine.UI.Text label;
    private Rigidbody2D body;
    private TrailRenderer trail;

    // Marker steps: Sequence turns them into its callback, id or loops wherever they stand.
    private class Mark : Tween
    {
        public TweenCallback call;
        public int? count;
        public LoopType type;
    }

    protected virtual void Awake()
    {
        Cache();
    }

    // Looked up in Awake, or on first use when Awake has not run yet (inactive parent).
    private void Cache()
    {
        if (cached) return;
        cached = true;
        render = GetComponent<SpriteRenderer>();
        mesh = GetComponent<TextMesh>();
        image = GetComponent<UnityEngine.UI.Image>();
        label = GetComponent<UnityEngine.UI.Text>();
        body = GetComponent<Rigidbody2D>();
        trail = GetComponent<TrailRenderer>();
    }

    private Rigidbody2D Body
    {
        get { Cache(); return body; }
    }

    protected virtual void Start()
    {
        Create();
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    protected virtual void OnCreate()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public Node Create(bool force = false)
    {
        if (states.create && !force) return this;
        gameObject.SetActive(true);
        states.create = true;
        OnCreate();
        return this;
    }

    public void Destroy(bool force = false)
    {
        if (!states.create && !force) return;
        StopTweens();
        OnDestroy();
        // Only a created node is live in its pool.
        if (states.create && states.pool) pool.Destroy(index);
        states.create = false;
        gameObject.SetActive(false);
    }

    // ---- tweens ----

    // A 0..1 step: begin runs each time the step starts, apply gets the eased progress.
    private Tweener Step(double t, TweenCallback begin, DOSetter<float> apply)
    {
        return DOTween.To(() => 0f, apply, 1f, (float)t).OnStart(begin);
    }

    // Offsets the local position from where it was when the step started. A move made meanwhile
    // by something else is kept, so concurrent moves add up.
    private Tweener Shift(double t, System.Func<float, Vector3> offset)
    {
        Vector3 from = Vector3.zero, set = Vector3.zero;
        return Step(t, () => from = set = transform.localPosition, p =>
        {
            from += transform.localPosition - set;
            transform.localPosition = set = from + offset(p);
        });
    }

    public Tweener MoveBy(double t, double x, double y = 0, double z = 0)
    {
        Vector3 delta = new Vector3((float)x, (float)y, (float)z);
        return Shift(t, p => delta * p);
    }

    public Tweener Scale(double t, double s)
    {
        Vector3 from = Vector3.zero, to = Vector3.one * (float)s;
        return Step(t, () => from = transform.localScale, p => transform.localScale = p < 1 ? Vector3.Lerp(from, to, p) : to);
    }

    public Tweener Fade(double t, double a)
    {
        float from = 0;
        return Step(t, () => from = GetColor().a, p => SetFade(p < 1 ? from + ((float)a - from) * p : a));
    }

    public Tweener Color(double t, double r, double g, double b, double a)
    {
        Color to = new Color((float)r, (float)g, (float)b, (float)a), from = to;
        return Step(t, () => from = GetColor(), p => SetColor(p < 1 ? UnityEngine.Color.Lerp(from, to, p) : to));
    }

    public Tweener RotateBy(double t, double degrees)
    {
        float from = 0;
        return Step(t, () => from = transform.localEulerAngles.z, p => SetRotation(from + degrees * p));
    }

    // A new random offset every 1/vibrato s, turning about 180 degrees give or take randomness;
    // it ends with no offset.
    public Tweener Shake(double t, double strength, double vibrato, double randomness, bool fadeOut)
    {
        Vector3 off = Vector3.zero;
        int last = -1;
        float angle = UnityEngine.Random.Range(0f, 360f), spread = Mathf.Min((float)randomness, 180);
        return Shift(t, p =>
        {
            if (p >= 1) return Vector3.zero;
            int k = (int)(p * t * vibrato);
            if (k != last)
            {
                last = k;
                angle += 180 + UnityEngine.Random.Range(-spread, spread);
                float s = (float)strength * (fadeOut ? 1 - p : 1);
                off = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * s, Mathf.Sin(angle * Mathf.Deg2Rad) * s);
            }
            return off;
        }).SetEase(Ease.Linear);
    }

    public Tweener Delay(double t)
    {
        return DOTween.To(null, null, 1f, (float)t);
    }

    public Tween Finish(TweenCallback call)
    {
        return new Mark { call = call };
    }

    // count is the number of runs in all; -1 never ends.
    public Tween Loops(int count = -1, LoopType type = LoopType.Restart)
    {
        return new Mark { count = count, type = type };
    }

    public Tween Name(string id)
    {
        return new Mark { id = id };
    }

    // Steps run one after another from the next update; any step set to unscaled time makes the
    // whole sequence unscaled.
    public Sequence Sequence(params Tween[] tweens)
    {
        Sequence seq = DOTween.Sequence();
        foreach (Tween tween in tweens)
        {
            Mark mark = tween as Mark;
            if (mark == null) seq.Append(tween);
            else if (mark.call != null) seq.AppendCallback(mark.call);
            else if (mark.count != null) seq.SetLoops(mark.count.Value, mark.type);
            else seq.SetId(mark.id);
            if (tween.isIndependentUpdate) seq.SetUpdate(true);
        }
        GetTweens();
        sequences.Add(seq);
        return seq;
    }

    // Sequences already play on their own, so they run side by side; they stay in this node's list.
    public void Spawn(params Tween[] tweens)
    {
        foreach (Tween tween in tweens)
        {
            Sequence seq = tween as Sequence;
            if (seq != null && !sequences.Contains(seq)) sequences.Add(seq);
        }
    }

    public Sequence GetTween(string id)
    {
        foreach (Sequence seq in GetTweens())
        {
            if (id.Equals(seq.id)) return seq;
        }
        return null;
    }

    public List<Sequence> GetTweens()
    {
        sequences.RemoveAll(seq => !seq.IsActive());
        return new List<Sequence>(sequences);
    }

    public void StopTweens()
    {
        foreach (Sequence seq in GetTweens()) seq.Kill();
        sequences.Clear();
    }

    // ---- local transform ----

    public void SetPosition(double x, double y)
    {
        SetPosition(x, y, transform.localPosition.z);
    }

    public void SetPosition(double x, double y, double z)
    {
        transform.localPosition = new Vector3((float)x, (float)y, (float)z);
    }

    public void SetPositionX(double x)
    {
        Vector3 p = transform.localPosition;
        SetPosition(x, p.y, p.z);
    }

    public void SetPositionY(double y)
    {
        Vector3 p = transform.localPosition;
        SetPosition(p.x, y, p.z);
    }

    public void SetPositionZ(double z)
    {
        Vector3 p = transform.localPosition;
        SetPosition(p.x, p.y, z);
    }

    public float GetPositionX()
    {
        return transform.localPosition.x;
    }

    public float GetPositionY()
    {
        return transform.localPosition.y;
    }

    public void SetScale(double s)
    {
        transform.localScale = Vector3.one * (float)s;
    }

    public void SetRotation(double degrees)
    {
        transform.localRotation = Quaternion.Euler(0, 0, (float)degrees);
    }

    // Keeps the local values; null puts the node at the root.
    public void SetParent(Node node)
    {
        transform.SetParent(node ? node.transform : null, false);
    }

    // ---- colour: SpriteRenderer, else TextMesh, else UI Image, else UI Text ----

    public Color GetColor()
    {
        Cache();
        if (render) return render.color;
        if (mesh) return mesh.color;
        if (image) return image.color;
        return label ? label.color : UnityEngine.Color.white;
    }

    public void SetColor(Color color)
    {
        Cache();
        if (render) render.color = color;
        else if (mesh) mesh.color = color;
        else if (image) image.color = color;
        else if (label) label.color = color;
    }

    // Keeps the alpha.
    public void SetColor(double r, double g, double b)
    {
        SetColor(new Color((float)r, (float)g, (float)b, GetColor().a));
    }

    public void SetFade(double a)
    {
        Color color = GetColor();
        color.a = (float)a;
        SetColor(color);
    }

    public void ChangeSprite(Sprite sprite)
    {
        Cache();
        render.sprite = sprite;
    }

    // ---- body and trail ----

    public void SetSimulate(bool simulate)
    {
        Body.simulated = simulate;
    }

    public void SetGravityScale(double scale)
    {
        Body.gravityScale = (float)scale;
    }

    public float GetGravityScale()
    {
        return Body.gravityScale;
    }

    public void SetVelocity(double x, double y)
    {
        Body.velocity = new Vector2((float)x, (float)y);
    }

    public float GetVelocityX()
    {
        return Body.velocity.x;
    }

    public float GetVelocityY()
    {
        return Body.velocity.y;
    }

    public RigidbodyType2D GetBodyType()
    {
        return Body.bodyType;
    }

    public void EnableTrail(bool enable)
    {
        Cache();
        if (!trail) return;
        trail.Clear();
        trail.enabled = trail.emitting = enable;
    }

    public void DisableTrail()
    {
        EnableTrail(false);
    }
}
