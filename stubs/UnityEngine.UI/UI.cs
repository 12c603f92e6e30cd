// Stands in for Unity UI (com.unity.ugui): Graphic, Text, Image and Slider (nothing is drawn).
namespace UnityEngine.UI
{
    /// <summary>Base of what the UI draws: a colour on a RectTransform.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }

        /// <summary>The object's RectTransform (added with the Graphic).</summary>
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    /// <summary>value always lies in [minValue, maxValue]: it is clamped when set and when a bound changes.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : MonoBehaviour
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value = 0f;

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; m_Value = Clamp(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; m_Value = Clamp(m_Value); }
        }

        public float value
        {
            get => m_Value;
            set => m_Value = Clamp(value);
        }

        private float Clamp(float v) => Mathf.Clamp(v, m_MinValue, m_MaxValue);
    }
}
