using UnityEngine;

/// <summary>
/// The static value is shared by every instance, so it counts contacts across all bodies that carry
/// this counter.
/// </summary>
public class CollisionContactCounter : MonoBehaviour
{
    public static int value;
    bool c;
    

	void Start ()
    {
		
	}
	
	void Update ()
    {
        
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        value++;
        c = true;

    }

    void OnCollisionExit2D(Collision2D col)
    {
        value--;
        c = false;
    }

    /// <summary>
    /// Takes back one count if the object is disabled while still touching, since no exit event
    /// arrives then.
    /// </summary>
    void OnDisable()
    {
        if (c)
        {
            value--;
        }
    }
}
