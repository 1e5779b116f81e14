// Plain stand-in for the Unity engine's UI and 2D rendering components: Image, Text, Toggle, Button,
// RawImage, CanvasGroup, SpriteRenderer, Renderer and Animator. Not the real engine: they keep what
// they would show (for the host's `show`) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = sprite == null ? Vector3.zero : new Vector3(sprite.rect.width / 100f * s.x, sprite.rect.height / 100f * s.y, 0);
                return new Bounds(transform.position, size);
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length, normalizedTime;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// This returns the same info for any layer: an empty state name, so IsName is false for
        /// every named state, with length 1 and normalizedTime 1. Unity reports the state actually
        /// playing.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = "", length = 1, normalizedTime = 1 };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float _fillAmount = 1;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }
}
