/*
 * Runs the same aim-and-fire loop as the standing trooper, with one difference. The extra 180
 * degree flip depends on which side of world x = 0 it stands, not on shotDown. Shots go through
 * Gun on a timer, each with a random 3D sound.
 */
using UnityEngine;

public class EnemyTrooperOnCar : Enemy 
{
    [Header("Trooper Settings")]
    [SerializeField] private Transform gun;
    [SerializeField] private float rateOfFire = 1.5f;
    [SerializeField] private AudioClip[] shots;
    private Player player;
    private float timerFire;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // The first shot comes after anywhere from 0 to rateOfFire seconds, so troopers do not
        // fire together.
        timerFire = Random.Range(0, rateOfFire);
        player = FindObjectOfType<Player>();
        gun.GetComponent<Gun>().enemy = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerFire <= rateOfFire)
        {
            timerFire += Time.deltaTime;
        }
        Vector2 target = player.transform.position + new Vector3(0, 1.3f, 0);
        Vector2 mainVert = gun.position - (Vector3)target;
        float angle = Vector2.SignedAngle(gun.position, mainVert);

        // A trooper at positive world x turns its gun by a further 180 degrees. One at x = 0 or
        // less does not.
        if (transform.position.x > 0)
        {
            gun.rotation = Quaternion.Euler(0, 0, angle + 180);
        }
        else
            gun.rotation = Quaternion.Euler(0, 0, angle);
        if (timerFire > rateOfFire)
        {
            gun.GetComponent<Gun>().Fire();      
            SoundsManager.CreateSound3D(transform, shots[Random.Range(0, shots.Length)],  false);
            // After this, each shot waits a full rateOfFire.
            timerFire = 0;
        }
    }
}
