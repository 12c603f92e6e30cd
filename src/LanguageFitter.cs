/*
 * On Start, if the Russian flag is set, writes the stored text into the first text component
 * found, checking TextMeshProUGUI, then TextMeshPro, then legacy Text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageFitter : MonoBehaviour
{
    /// <summary>
    /// Applied only when Language.rus is already true at Start.
    /// </summary>
    [SerializeField] private string text;

	void Start ()
    {
        if (Language.rus)
        { 
            if (GetComponent<TextMeshProUGUI>())
            {
                GetComponent<TextMeshProUGUI>().text = text;
            }

            else if (GetComponent<TextMeshPro>())
            {
                GetComponent<TextMeshPro>().text = text;
            }

            else if (GetComponent<Text>())
            {
                GetComponent<Text>().text = text;
            }
        }
	}
}
