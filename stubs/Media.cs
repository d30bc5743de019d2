// Stand-in for the Unity engine's renderers, sound and animation (plain replacement: they hold what the code sets; sounds are printed).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder sprite; only its name is kept.</summary>
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TrailRenderer : Behaviour
    {
        public bool emitting = true;
        public float time = 0.2f;
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        float seconds;
        public float length => seconds;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, seconds = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public void Play() => Debug.Log("[sound] " + (clip ? clip.name : "none"));
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Debug.Log("[sound] " + (clip ? clip.name : "none"));
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>Plays one clip at a time from its controller; the clip restarts when the object is activated or Play is called.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        AnimationClip clip;
        float clipTime;
        bool playing;
        int lastFrame = -1;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            var clips = runtimeAnimatorController ? runtimeAnimatorController.animationClips : new AnimationClip[0];
            clip = clips.FirstOrDefault(c => c.name == stateName) ?? clips.FirstOrDefault();
            clipTime = clip ? clip.length * normalizedTime : 0;
            playing = clip;
        }

        internal void Tick(float dt)
        {
            // Not ticked in the last frame: it was just activated, and the default clip starts over.
            if (lastFrame != Time.frameCount - 1) Play(null);
            lastFrame = Time.frameCount;
            if (!playing || !enabled) return;
            float from = clipTime;
            clipTime += dt;
            foreach (AnimationEvent e in clip.eventList.ToList())
                if (e.time > from && e.time <= clipTime || e.time == 0 && from == 0) gameObject.SendMessage(e.functionName);
            if (clipTime >= clip.length) playing = false;
        }
    }
}
