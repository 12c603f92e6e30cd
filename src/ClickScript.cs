/*
 * Keeps clickedIs true while the mouse is held down on this object.
 */
using UnityEngine;

public class ClickScript : MonoBehaviour 
{
    public bool clickedIs = false;
    public void OnMouseDown()
    {
        clickedIs = true;
    }
    public void OnMouseUp()
    {
        clickedIs = false;
    }
}
