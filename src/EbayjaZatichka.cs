using UnityEngine;

///<summary>
///Скрипт который пищит или не пищит (но должен пищать)
///</summary>

public class EbayjaZatichka : MonoBehaviour
{
	/// <summary>
	/// Only volume is switched, so the source keeps playing silently and can resume at once.
	/// </summary>
	void Update () 
	{
		if( ! SoundsManager.enabled )
		{
			GetComponent<AudioSource>().volume = 0;
		}
		else
		{
			GetComponent<AudioSource>().volume = 1;
		}
		//короче нельзя выключить в AudioListener.volume, потому что звуки с переходом из трава в обычную - юзают AudioListener.volume

		//ну и конечно нельзя выключать autoplay, потому что скрипт не успевает запуститься до обьявления autoplay в Awake()
	}
}
