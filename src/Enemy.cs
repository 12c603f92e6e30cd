/*
 * Turns an enemy ragdoll into a physics-driven body when a car or player bullet hits it, and
 * removes it once it is left behind. Start tags every limb with a StickPart pointing back here and
 * remembers the limb named Hip. A hit calls Destruction, counts the kill on the shared UI and pins
 * this object to the hip with a joint. LateUpdate later deactivates it by its distance to
 * Player.GetPos().
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

    public Collider2D [] colliders;
    [SerializeField]
    Rigidbody2D[] rb2ds;
    [SerializeField]
    GameObject IKs;
    [Space(5f), SerializeField]
    AudioClip[] screams;
    public GameObject[] bloods;
    [SerializeField]
    int healthPoint = 50;
    [SerializeField]
    private float speed = 1f;
	public int chanceSlowMo = 3;
	
    [HideInInspector]
    public bool shotDown;
    [HideInInspector]
    public Transform hip;

    private Collider2D collider;

    virtual public void Start()
    {
		collider = GetComponent<Collider2D>();
        
		foreach(Rigidbody2D rb in rb2ds)
        {
            rb.gameObject.AddComponent<StickPart>().enemy = this;

            if (rb.gameObject.name == "Hip")
            {
                hip = rb.transform;
            }
        }
        // Integer Random.Range excludes its upper bound, so every limb gets the same layer from 8
        // to 11; objects already on layer 14 keep theirs.
        if (gameObject.layer != 14)
        {
            //Sets random color to enemy.
            int randLayer = Random.Range(8, 12);
            foreach (Rigidbody2D rb in rb2ds)
            {
                rb.gameObject.layer = randLayer;
            }
        }
    }

    void Update ()
    {
        
    }

    virtual public void LateUpdate()
    {
        

        float X = Vector2.Distance(Player.GetPos(), this.transform.position);

        // Only a downed enemy more than 80 units away is dropped, and then only if it lies left of
        // the player on x or is past 300 units.
        if (shotDown && X > 80f)
        {
            Vector3 position = transform.position;

            if (position.x < Player.GetPos().x|| X > 300f)
            {
                gameObject.SetActive(false);
				print("NOOOOOOO!!!!!");
            }
        }
    }

    virtual public void OnTriggerEnter2D(Collider2D col)
    {
        if (!shotDown)
        {
			if (col.gameObject.CompareTag("CAR") || col.gameObject.CompareTag("BULLET_PLAYER")) 
			{
				
				// Range(0, 10) gives 0 to 9; with chanceSlowMo at 3, rolls of 4 to 9 pass, so slow
				// motion starts on six hits in ten.
				if (Random.Range(0, 10) > chanceSlowMo) 
				{
					SlowMoManager.StartSlowMo ();
				}
                Destruction();
                UI.ui.countShotDown++;
                collider.enabled = false;

                if (!GetComponent<EnemyFlyMeat> ())
                {
                    Rigidbody2D myrb2d = gameObject.AddComponent<Rigidbody2D> ();

                    if (myrb2d) {
                        myrb2d.mass = 0.01F;
                    }
            
                    if (SoundsManager.enabled) 
                    {
                        AudioSource source = SoundsManager.CreateSound3D (transform, screams [Random.Range (0, screams.Length)],false);
                        source.priority = Random.Range (15, 35);

                    }
                }
                FixedJoint2D joint = gameObject.AddComponent<FixedJoint2D>();
                joint.connectedBody = hip.GetComponent<Rigidbody2D>();

            }
        }
    }

    public void Destruction()
    {
        
        IKs.SetActive(false);
        shotDown = true;
        foreach (Rigidbody2D rb in rb2ds)
        {
            rb.simulated = true;
        }
    }
}
