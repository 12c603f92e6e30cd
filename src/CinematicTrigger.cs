using System.Collections;
using UnityEngine;

/// <summary>
/// When the car's collider passes through, hands the camera group to this transform and pans it
/// after the car until they line up.
/// </summary>
public class CinematicTrigger : MonoBehaviour
{
    private Transform car;
    [SerializeField] private float delay = 1.8f;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Car colliders sit on child objects, so the Car component is looked up on the parent.
        // Only the first car part to enter starts the pan; car stays set from then on.
        if (!car && col.transform.parent && col.transform.parent.GetComponent<Car>())
        {
            BehaviorCamera.StartTriggerGroupFollow(transform);
            car = col.transform.parent.GetComponent<Car>().transform;
            StartCoroutine(FollowCar());
        }
    }
    IEnumerator FollowCar()
    {
        float velocityX = 0;
        yield return new WaitForSeconds(delay);
        BehaviorCamera.SetSizeTargets();
        
        do
        {
            var pos = transform.position;
            // The smooth time of 6.5 seconds makes the pan lag well behind the car.
            pos.x = Mathf.SmoothDamp(pos.x, car.position.x, ref velocityX,6.5f);
            transform.position = pos;
            
            yield return null;
        } while (	Mathf.Abs((transform.position.x - car.position.x)) > 1);
        BehaviorCamera.StopTriggerGroupFollow();
        GetComponent<BoxCollider2D>().enabled = false;
    }
    IEnumerator Pisos ()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.8f);
            print (car.GetComponent<Rigidbody2D>().velocity.y);
        }
    }
}
