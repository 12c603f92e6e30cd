// Stands in for TextMesh Pro (namespace TMPro): TMP_Text, TextMeshPro and TextMeshProUGUI, holding only their text.
namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public string text { get => m_text; set => m_text = value ?? ""; }
    }

    /// <summary>Text in the world.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>Text on a Canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}
