/*
 * Keeps per-map progress in static arrays (record damage, unlocked flag, completed flag) sized
 * from the inspector price list, and persists them to PlayerPrefs as one delimited string. Awake
 * must run before the static accessors, since it creates the arrays, unlocks map 0 and restores
 * saved data. Every change to a flag calls Save at once.
 */
using UnityEngine;

public class Maps : MonoBehaviour
{
    [SerializeField] private int[] priceMaps;
    private static bool[] unlocks;
    private static int[] recordDamages;
    private static bool[] completeness;
    public static int countMaps;
    private static Maps inst;

    private void Awake()
    {
        inst = this;
        countMaps = priceMaps.Length;
        unlocks = new bool[countMaps];
        recordDamages = new int[countMaps];
        // Only completeness survives a second Awake, such as after a scene reload; the other
        // arrays are recreated here and refilled by Load.
        completeness ??= new bool[countMaps];
        unlocks[0] = true;
        Load();
    }

    public static void Save()
    {
        string maps = string.Empty;
        for (int i = 0; i < countMaps; i++)
        {
            // Each map becomes damage*unlock*complete; for example "0*True*False;", so three maps
            // give three such groups.
            maps += $"{recordDamages[i]}*{unlocks[i]}*{completeness[i]};";
        }
        PlayerPrefs.SetString("maps", maps);
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        if (!PlayerPrefs.HasKey("maps")) return;

        string mapsData = PlayerPrefs.GetString("maps");
        string[] separatorMaps = mapsData.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
        // Entry i restores map i; bool.Parse reads back the True/False text that Save wrote.
        for (int i = 0; i < separatorMaps.Length; i++)
        {
            string[] componentMaps = separatorMaps[i].Split(new char[]{'*'}, System.StringSplitOptions.RemoveEmptyEntries);
            recordDamages[i] = int.Parse(componentMaps[0]);
            unlocks[i] = bool.Parse(componentMaps[1]);
            completeness[i] = bool.Parse(componentMaps[2]);
        }
    }

    public static void Unlock(int i)
    {
        try
        {
            unlocks[i] = true;
        }
        catch (System.Exception)
        {
        }
        Save();
    }

    public static bool GetAccess(int i)
    {
        try
        {
            // Map i opens once map i-1 is completed; for i = 0 the index -1 throws and the catch
            // returns true, so the first map is always accessible.
            return completeness[i-1];
        }
        catch (System.Exception)
        {
            return true;
        }
    }

    public static bool GetUnlock(int i)
    {
        try
        {
            return unlocks[i];
        }
        catch (System.Exception)
        {
            // Indices outside the array read as locked.
            return false;
        }
    }

    public static int GetPriceMap(int i)
    {
        return inst.priceMaps[i];
    }

    public static void Completed(int i)
    {
        try
        {
            completeness[i] = true;
        }
        catch (System.Exception)
        {
            // Reached when the index is outside the array; Save still runs afterwards.
            print("Надо зайти на карту из гаража, чтобы засчтиталось");
        }
        Save();
    }

    public static int currentMap
    {
        get
        {
            // Reads as map 0 until a value has been stored; the setter writes through to disk
            // immediately.
            return PlayerPrefs.HasKey("curMap") ? PlayerPrefs.GetInt("curMap") : 0;
        }
        set
        {
            PlayerPrefs.SetInt("curMap", value);
            PlayerPrefs.Save();
        }
    }
}
