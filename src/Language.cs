/*
 * On Awake, sets the static rus flag from the system language: true for Russian, false for
 * English, and unchanged for any other language.
 */
using UnityEngine;

public class Language : MonoBehaviour
{
    public static bool rus = false;
    private void Awake()
    {
        //language - английский
        if (Application.systemLanguage == SystemLanguage.English)
        {
            rus = false;
        }
        //language - русский
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            rus = true;
        }
    }

}
