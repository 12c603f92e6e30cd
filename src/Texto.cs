/*
 * Controls the text object that SpawnCar creates when no car prefab matches the index. In the
 * "Garage" scene, it freezes the physics of the listed objects and stops there. In any other
 * scene, it swaps in a message after 3 seconds, using the Russian version when Language.rus is
 * set. SwitchToUpgradeText must be started as a coroutine by its caller and applies its text after
 * 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Texto: MonoBehaviour {

    [SerializeField]
    private GameObject[] objectsForDisable;
    private TextMeshPro mainText;

    private void Awake()
    {
        mainText = GetComponent<TextMeshPro>();
        if (SceneManager.GetActiveScene().name == "Garage")
        {
            foreach(GameObject g in objectsForDisable)
            {
                // An object that has wheel joints must also have a FixedJoint2D and at least two
                // WheelJoint2D components.
                if(g.GetComponents<WheelJoint2D>().Length != 0)
                {
                    g.GetComponent<FixedJoint2D>().enabled = false;
                    g.GetComponents<WheelJoint2D>()[0].enabled = false;
                    g.GetComponents<WheelJoint2D>()[1].enabled = false;
                }
                // Every listed object needs a Collider2D and a Rigidbody2D, or this line throws.
                g.GetComponent<Collider2D>().enabled = false;
                g.GetComponent<Rigidbody2D>().simulated = false;
            }
            return;
        }
        string message = "什么?您想使用文本而不是车辆吗?你觉得可以吗?好吧,恭喜你驾驭了文字…";
        if (Language.rus)
        {
            message = "Стоп, погоди ка.. Что? Ты хочешь использовать надпись вместо транспорта? Ты считаешь это нормально? Ну, поздравляю, ты едешь текстом..";
        }
        StartCoroutine(DelaySwitchText(message));
    }

    /// <summary>
    /// Uses the same mainText as SwitchToUpgradeText, so whichever finishes last sets the text.
    /// </summary>
    IEnumerator DelaySwitchText(string message)
    {
        yield return new WaitForSeconds(3);
        mainText.text = message;
    }

    public IEnumerator SwitchToUpgradeText(string message)
    {
        yield return new WaitForSeconds(0.3f);
        mainText.text = message;
    }
}
