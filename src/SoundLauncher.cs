using UnityEngine;

//если мы обладаем BoxCollider2D - то при соприкосновении с другим BoxCollider2D
//мы будет воспроизводить звук (мы в той же самой физ секции, что и BoxCollider2D, в котором мы соприкоснулись)
[RequireComponent(typeof(BoxCollider2D))]
public class SoundLauncher : MonoBehaviour
{
    [SerializeField] AudioClip clang;
    /// <summary>
    /// Remembers the last car that started the engine sound, so touching the same car again does
    /// not restart it.
    /// </summary>
    Car car;

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only colliders with a parent are checked, because the Car component sits on the parent.
        if (col.transform.parent)
        {
            //получаем прицеп в который попали
            Car _car = col.transform.parent.GetComponent<Car>();
            //прицеп не обьект проверки || мы уже являемся машиной, которую проверяют (коллайдер в той же машине) || наш инстанс null
            //|| прицеп у которого тэг CAR_PREVIEW (чисто а главной странице) || отсутствует звук двигателей трейлера
            if (_car && !(_car == car) && CarSound.inst && !(_car.tag == "CAR_PREVIEW") && CarSound.inst.soundSet.startEngine)
            {
                //запускаем звук двигателей
                CarSound.inst.StartCoroutine(CarSound.inst.StartEngine());
                car = _car;
            }
        }

        // This check runs separately from the engine check, so a preview car plays the clang even
        // without a parent.
        if (col.CompareTag("CAR_PREVIEW"))
        {
            SoundsManager.CreateSound(transform, clang, false);
        }
    }
}
