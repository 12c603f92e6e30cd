/*
 * Tracks the player's health and keeps a static instance whose position other code reads through
 * GetPos. Damage lowers the health, and the first time it reaches zero or below, UI.GameOver is
 * called once.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public int healthPoint = 100, currentHealthPoint;
    [SerializeField]
    float rateOfFire = 1.5f;
    [SerializeField]
    Transform gun;
    Animator animator;
    float timerFire;
    bool isLive = true;
    /// <summary>
    /// GetPos reads this, so it only works after some Player's Start has run.
    /// </summary>
    static Player inst;

    void Start()
    {
        inst = this;
        timerFire = rateOfFire;
        animator = GetComponent<Animator>();
        currentHealthPoint = healthPoint;
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        print(col.gameObject);
    }
    public void Damage(int dmg = 1)
    {
        currentHealthPoint -= dmg;
        if (currentHealthPoint <= 0 && isLive)
        {
            isLive = false;
            UI.GameOver();
        }
    }

    void Update()
    {
    }


    public static Vector3 GetPos()
    {
        return inst.transform.position;
    }

}
