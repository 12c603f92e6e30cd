/*
 * Configures a wheel for an upgrade stage and makes dirt particles where it slips on the ground.
 * SetSettings picks the stage's sprite and a collider radius from a curve; an out-of-range stage
 * changes nothing. Two dirt effects are created on the first slip, then moved to the contact point
 * and started or stopped as the wheel slips or grips.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public Sprite[] wheelSprites;

    [SerializeField] private AnimationCurve curveRadius;
    [SerializeField] private GameObject[] particleDirt;
    private GameObject[] dirt = new GameObject[2];
    [Header("Settings Upgrade")] public int price = 100;

    private void Start()
    {
       
    }

    public void SetSettings(int stage)
    {
        try
        {
            GetComponent<SpriteRenderer>().sprite = wheelSprites[stage];
            GetComponent<CircleCollider2D>().radius = curveRadius.Evaluate(stage);
        }
        catch (System.Exception)
        {
        }
    }

    private void OnCollisionExit2D(Collision2D col)
    {
       // Leaving any collider stops both effects if they exist.
       if (dirt[0]&&dirt[1])
        {
            dirt[0].GetComponent<ParticleSystem>().Stop();
            dirt[1].GetComponent<ParticleSystem>().Stop();
        }
    }



    private void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("GROUND"))
        {
            float linearVelocity = Mathf.Abs(GetComponent<Rigidbody2D>().velocity.magnitude);
            // Spin is converted from degrees to full turns per second.
            float angularVelocity =  Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity / 360f);
            // Dirt shows when moving faster than 2 yet slower than 1.9 times the turns per second,
            // as in wheelspin, or faster than 8 while turning under 5 turns per second, as in a
            // slide; for example speed 3 at 1440°/s (4 turns) passes since 3 < 7.6.
            if ((linearVelocity > 2 && linearVelocity < angularVelocity * 1.9f) || (angularVelocity < 5 && linearVelocity > 8))
            {
                if (dirt[0]&&dirt[1])
                {
                    dirt[0].transform.position = col.GetContact(0).point;
                    dirt[1].transform.position = col.GetContact(0).point;
                    dirt[0].GetComponent<ParticleSystem>().Play();
                    dirt[1].GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    // Created once, on the car's parent; later contacts move them and play them again.
                    dirt[0] = Instantiate(particleDirt[0], transform.parent);
                    dirt[1] = Instantiate(particleDirt[1], transform.parent);
                    dirt[0].transform.position = col.GetContact(0).point;
                    dirt[1].transform.position = col.GetContact(0).point;
                }
            }
            else 
            {
                // Gripping ground stops both effects while keeping them for reuse.
                if (dirt[0]&&dirt[1])
                {
                    dirt[0].GetComponent<ParticleSystem>().Stop();
                    dirt[1].GetComponent<ParticleSystem>().Stop();
                }
            }
        }
    }

    private void FixedUpdate()
    {
        
    }
}
