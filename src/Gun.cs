using UnityEngine;

//пушка в машинах врагов
public class Gun : MonoBehaviour
{
    /// <summary>
    /// Скорость пули
    /// </summary>
    [SerializeField] float bulletSpeed = 100;
    /// <summary>
    /// Пуля
    /// </summary>
    [SerializeField] GameObject bullet;
    /// <summary>
    /// Точка вылета пули
    /// </summary>
    [SerializeField] Transform spawnPoint;
    /// <summary>
    /// Зависимость угла выстрела пули
    /// </summary>
    [SerializeField] AnimationCurve curveOffsetRotation;
    /// <summary>
    /// Заставки дульной вспышки выстрела
    /// </summary>
    [SerializeField] Sprite[] splashes;
    [SerializeField] SpriteRenderer splashRender;
    [SerializeField] Animator splashAnimator;
    [HideInInspector] public Enemy enemy;
    Player player;

    void Start()
    {
        player = FindObjectOfType<Player>();

        //не показаться нужно, пока мы не будем стрелять
        splashRender.enabled = false;
    }

    //выстрелить пулей
    public void Fire()
    {
        // Needs a Player in the scene, found in Start, or this throws.
        float dist = Vector2.Distance( player.transform.position, transform.position);

        // The random spread runs from the curve value at this distance up to 5 degrees, added to
        // the gun's own z rotation.
        float angle = transform.rotation.eulerAngles.z +
                      //берем зависимость от нашего расстояния до игрока
                      Random.Range(curveOffsetRotation.Evaluate(dist), 5);
        Quaternion rot = Quaternion.Euler(0, 0, angle);

        GameObject go = PoolObjects.Spawn(bullet, spawnPoint.position);
        go.transform.rotation = rot;

        // While the enemy is not shot down, the bullet takes the gun's world scale and its x sign,
        // so a mirrored gun fires the other way.
        if (!enemy.shotDown)
        {
            go.transform.localScale = transform.lossyScale;
            // Force is divided by timeScale so bullets keep their speed in slow motion; a
            // timeScale of 0 gives infinite force.
            go.GetComponent<Rigidbody2D>().AddForce( go.transform.right * transform.lossyScale.x * ( bulletSpeed / Time.timeScale));
        }
        else
        {
            go.GetComponent<Rigidbody2D>().AddForce( go.transform.right * ( bulletSpeed / Time.timeScale));
        }
        
        // Records the shooter on the pooled bullet, since a reused bullet may still hold an
        // earlier gun.
        go.GetComponent<Bullet>().gun = transform;

        //пуска заставки дульной вспышки
        StartSplash();
    }

    /// <summary>
    /// Needs at least one sprite in splashes, or Random.Range returns 0 and indexing fails.
    /// </summary>
    void StartSplash()
    {
        //поиск случайной заставки
        splashRender.sprite = splashes[Random.Range(0, splashes.Length)];
        //показываем заставку
        splashAnimator.Play("Splash");
    }
}
