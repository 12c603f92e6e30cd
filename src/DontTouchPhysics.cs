/*
 * Declares an empty component that adds no behavior when it is attached.
 */
using UnityEngine;

public class DontTouchPhysics : MonoBehaviour
{
}
