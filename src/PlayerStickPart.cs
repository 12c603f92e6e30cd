/*
 * Passes hits on this body part to the Player, one point per hit, and refreshes the shared health
 * bar.
 */
using UnityEngine;
public class PlayerStickPart : MonoBehaviour
{
    public static Healthbar healthBar;
    private Player player;
    void Start()
    {
        player = FindObjectOfType<Player>();
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        // A hit faster than 8 from layers 8 to 11 or layer 16 costs one point. Touching ground
        // costs one more, so a fast ground hit on those layers costs two.
        if(col.relativeVelocity.magnitude > 8)
        {

            if (col.gameObject.layer >= 8 && col.gameObject.layer <= 11)
            {
                player.Damage();
                healthBar.SetValue();
            }
            else if (col.gameObject.layer == 16)
            {
                player.Damage();
                healthBar.SetValue();
            }
        }

        if (col.gameObject.CompareTag("GROUND"))
        {
            player.Damage();
            healthBar.SetValue();
        }
    }
}
