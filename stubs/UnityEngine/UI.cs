// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour, Canvas) and
// AudioSource / AnimationCurve. Nothing is drawn or played: graphics keep their colour, sprite and
// text; a Button's onClick runs when the host clicks it (stubs/Player, the tests); an AudioSource
// keeps its clip and reads as playing until the clip's length has passed (always, when looping), and
// gives a spectrum made from its position in the clip; a curve evaluates the keys its view gives it.
using System;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_RaycastTarget = true;
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Sizes the rect to the sprite.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get { return m_Value; }
            set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float mStartTime = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        [SerializeField] bool m_Loop;
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        float Elapsed { get { return mStartTime < 0 ? 0 : Time.time - mStartTime; } }
        public bool isPlaying { get { return mStartTime >= 0 && clip != null && (loop || Elapsed < clip.length); } }
        /// <summary>The position in the clip: a looping clip starts over, one that ended is back at 0.</summary>
        public float time { get { return !isPlaying ? 0 : loop ? Mathf.Repeat(Elapsed, clip.length) : Elapsed; } }
        public void Play() { mStartTime = Time.time; }
        public void Stop() { mStartTime = -1; }

        /// <summary>What plays, in bands falling off from the first. No sound is made, so the loudness
        /// is a plain function of the position: silent in the clip's first tenth, then a step louder each
        /// tenth, to 0.09 times the volume.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            float loudness = isPlaying ? volume * Mathf.Floor(10 * time / clip.length) / 100f : 0;
            for (int i = 0; i < samples.Length; i++) samples[i] = loudness / (i + 1);
        }
    }

    public enum FFTWindow { BlackmanHarris }

    /// <summary>Text drawn in the world (nothing is drawn here).</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rect's own space (no camera projection: screen space is world space).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }

    /// <summary>A curve through its keys (time x, value y, in time order): straight between two keys,
    /// flat before the first and after the last; with no keys it evaluates to 0 everywhere.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Vector2[] m_Keys = new Vector2[0];

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0;
            if (time <= m_Keys[0].x) return m_Keys[0].y;
            for (int i = 1; i < m_Keys.Length; i++)
                if (time <= m_Keys[i].x)
                    return m_Keys[i - 1].y + (m_Keys[i].y - m_Keys[i - 1].y) * (time - m_Keys[i - 1].x) / (m_Keys[i].x - m_Keys[i - 1].x);
            return m_Keys[m_Keys.Length - 1].y;
        }
    }
}
