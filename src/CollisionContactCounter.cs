using UnityEngine;

/// <summary>
/// The static value is shared by every instance, so it counts contacts across all bodies that carry
/// this counter.
/// </summary>
public class CollisionContactCounter : MonoBehaviour
{
    public static int value;
    int c;
    

	void Start ()
    {
		
	}
	
	void Update ()
    {
        
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        value++;
        c++;

    }

    void OnCollisionExit2D(Collision2D col)
    {
        value--;
        // A contact that began before this counter was added was never counted in c.
        if (c > 0)
        {
            c--;
        }
    }

    /// <summary>
    /// Takes back the counts of the contacts still touching when the object is disabled, since no
    /// exit events arrive then.
    /// </summary>
    void OnDisable()
    {
        value -= c;
        c = 0;
    }
}
