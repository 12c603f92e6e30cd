/*
 * Colours a pooled blood particle system from a saved setting: 0 picks a dark grey range, any
 * other value keeps the prefab's red range. A static counter tracks how many instances are
 * enabled, and each instance goes back to the pool once no camera renders it.
 */
using UnityEngine;

public class Blood : MonoBehaviour
{
    public static int currentColor
    {
        get
        {
            if (PlayerPrefs.HasKey("colorBlood"))
            {
                return PlayerPrefs.GetInt("colorBlood");
            }
            return 0;
        }
        set
        {
            PlayerPrefs.SetInt("colorBlood", value);
            PlayerPrefs.Save();
        }
    }

    private ParticleSystem particle;

    [SerializeField] private Color[] blackColor = new Color[2];
    [SerializeField] private Color[] redColor = new Color[2];

    public static int countParticleSys;


    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
        // Saves the prefab's red range before SwitchColor overwrites startColor, so red can still
        // be chosen.
        redColor[0] = particle.main.startColor.colorMin;
        redColor[1] = particle.main.startColor.colorMax;
        // Each instance gets its own random grey for the upper bound; the lower bound comes from
        // the inspector.
        float shade = Random.Range(0.1f, 0.28f);
        blackColor[1] = new Color(shade, shade, shade, 1);
        // Runs once in Awake, so pooled objects keep their colour when reused; a later change to
        // currentColor affects only new instances.
        SwitchColor();
    }

    void Start()
    {

    }

    void OnEnable()
    {
        countParticleSys++;
    }

    void OnDisable()
    {
        countParticleSys--;
    }
    private void OnBecameInvisible()
    {
        PoolObjects.BackToPool(gameObject);
    }

    void SwitchColor()
    {
        var main = particle.main;
        ParticleSystem.MinMaxGradient gr = main.startColor;
        if (currentColor == 0)
        {
            gr.colorMin = blackColor[0];
            gr.colorMax = blackColor[1];
        }
        else
        {
            gr.colorMin = redColor[0];
            gr.colorMax = redColor[1];
        }
        main.startColor = gr;
    }
}
