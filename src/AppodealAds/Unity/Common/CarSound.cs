/*
 * Holds a serializable set of engine audio clips with a blipping time, and an interface with two
 * callbacks that each take an integer result code.
 */
using UnityEngine;

[System.Serializable]
public struct CarSoundSet
{
    [SerializeField] private string name;
    public AudioClip startEngine;
    public AudioClip idleEngine;
    public AudioClip acceleration;
    public AudioClip firstStart;
    public float blippingTime;
}

namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
