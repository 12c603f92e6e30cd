/*
 * Shows the player's health as a bar that shrinks with lost health. Start stores the usable width
 * and registers itself in PlayerStickPart.healthBar. SetValue then resizes the bar from the Player
 * found at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour {

    [SerializeField]
    private Image bar;

    private float sizeX;
    private Player player;

	void Start() {
        sizeX = bar.rectTransform.rect.width;
        // Only 92% of the width is used. A 100-unit bar scales over 92 units.
        sizeX -= sizeX * 0.08f;
        player = FindObjectOfType<Player>();
        PlayerStickPart.healthBar = this;
    }

    public void SetValue()
    {
        float val = player.currentHealthPoint;
        float k = val / player.healthPoint;
        float x = sizeX * k;
        // At half health with sizeX 92, x is 46, so sizeDelta shrinks by 46 and the bar shifts by
        // -23.
        bar.rectTransform.sizeDelta = new Vector2(x - sizeX, 0);
        bar.rectTransform.anchoredPosition = new Vector2((x-sizeX)/2, 0);
    }
}
