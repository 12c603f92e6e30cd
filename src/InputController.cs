/*
 * Holds the gas and brake state as static flags set by press and release handlers, and reloads
 * scene 0 when R is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class InputController : MonoBehaviour {
    public static bool gas, brake;
    public void GasDown()
    {
        gas = true;
    }
    public void GasUp()
    {
        gas = false;
    }
    public void BrakeDown()
    {
        brake = true;
    }
    public void BrakeUp()
    {
        brake = false;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(0);
        }
    }
}
