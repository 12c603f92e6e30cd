using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps one list of instances per prefab; an inactive object counts as free.
/// </summary>
public class PoolObjects : MonoBehaviour
{
    /// <summary>
    /// Отслеживание метод
    /// </summary>
    public class TrackingToParent
    {
        public Transform parent;
        public Transform poolable;

        public TrackingToParent(Transform parent, Transform poolable)
        {
            this.parent = parent;
            this.poolable = poolable;
        }
    }

    [SerializeField] List<GameObject> prefabs;
    /// <summary>
    /// Kept in the same order as prefabs, so index i in both refers to the same prefab.
    /// </summary>
    static List<List<GameObject>> poolInstances;
    /// <summary>
    /// Начальное число объектов одного типа
    /// </summary>
    [SerializeField] int initCount = 8;
    static PoolObjects instance;
    /// <summary>
    /// The last return started for each object; an earlier one that is still waiting no longer applies.
    /// </summary>
    static Dictionary<GameObject, int> lastReturns = new Dictionary<GameObject, int>();
    bool disablooo = false;

	void Start () 
	{
        // The static Spawn methods use instance, so none of them works before this Start has run.
        instance = this;
        poolInstances = new List<List<GameObject>>(prefabs.Count);
        lastReturns.Clear();

        for (int i = 0; i < prefabs.Count; i++)
        {
            var itemPool = new List<GameObject>();

            // Preloads initCount inactive copies of each prefab under the pool object.
            for (int j = 0; j < initCount; j++)
            {
                var go = Instantiate(prefabs[i], transform);
                go.SetActive(false);
                itemPool.Add(go);
                // The list is passed by reference, so the helper removes the object from this same
                // list.
                go.AddComponent<PoolableHelper>().poolWithThisObject = itemPool;
            }
            poolInstances.Add(itemPool);
        }

        Blood.countParticleSys = 0;
	}

    IEnumerator Oops()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.8f);
            GC.Collect();
        }
    }

    /// <summary>
    /// Коллекция трансформов, в которую будут обновляться позиции
    /// </summary>
    static List<TrackingToParent> updateData = new List<TrackingToParent>();
    /// <summary>
    /// Каждый кадр
    /// </summary>
    void Update()
    {
        // Keeps each tracked object on its parent's position every frame without reparenting it.
        foreach (TrackingToParent ttp in updateData)
        {
            try
            {
                ttp.poolable.position = ttp.parent.position;
            }
            catch ( Exception e )
            {
                // Logs the pair when a parent or object has been destroyed and keeps updating the
                // rest.
                print(ttp.poolable);
                print(ttp.parent);
            }
        }
    }

    /// <summary>
    /// Создаем объект по значению prefab
    /// </summary>
    /// <param name="prefab">Объект для создания</param>
    /// <param name="pos">Позиция вызова</param>
    /// <param name="time">Время жизни</param>
    public static GameObject Spawn(GameObject prefab, Vector3 pos, float time = 5.8f)
    {
        GameObject go = null;
        go = GetObject(prefab);
        go.transform.position = pos;

        // Every spawned object goes back to the pool after time seconds, 5.8 by default.
        instance.StartCoroutine(ReturnToPool(go, time));
        return go;
    }

    public static void Spawn(GameObject prefab, Transform parent, Vector3 pos, float angleZ = 0, float time = 5.8f)
    {
        GameObject go = null;
        go = GetObject(prefab, parent);
        go.transform.rotation = Quaternion.Euler(0, 0, angleZ);
        go.transform.position = pos;

        instance.StartCoroutine(ReturnToPool(go, time));
    }


    /// <summary>
    /// Создаем объект по значению перечисления prefabName
    /// </summary>
    /// <param name="prefabName">Объект для создания</param>
    /// <param name="pos">Позиция вызова</param>
    /// <param name="lifetime">Время жизни</param>
    public static void Spawn(Poolable prefabName, Vector3 pos, float lifetime = 5)
    {
        // Only works for names found among prefabs; an unknown name gives null and fails at the
        // next line.
        GameObject go = GetObject(prefabName);
        go.transform.position = pos;
        go.SetActive(true);
        instance.StartCoroutine(ReturnToPool(go, lifetime));
    }

    /// <summary>
    /// Создаем объект по значению prefabName и привязываем его к родителю
    /// </summary>
    /// <param name="prefabName">Объект для создания</param>
    /// <param name="parent">Родитель</param>
    /// <param name="pos">Позиция вызова</param>
    /// <param name="lifetime">Время жизни</param>
    public static void Spawn(Poolable prefabName, Transform parent, Vector3 pos, float lifetime = 5)
    {
        var go = GetObject( prefabName );
        // The object follows the parent by position only, through Update, and stops when
        // ReturnToPool removes the entry.
        var ttp = new TrackingToParent(parent, go.transform);
        updateData.Add(ttp);
        go.transform.position = pos;
        go.SetActive(true);
        instance.StartCoroutine(ReturnToPool(go, ttp, lifetime));
    }
    
    /// <summary>
    /// Вызов действия с задержкой
    /// </summary>
    /// <param name="spawn">действие</param>
    /// <param name="delay">время</param>
    static IEnumerator SpawnDelay(Action spawn, float delay)
    {
        // Runs the action once after the delay.
        yield return new WaitForSeconds(delay);
        spawn();
    }

    /// <summary>
    /// Метод для поиска доступного объекта(Или создания нового обьекта префаба)
    /// </summary>
    /// <param name="prefab">Префаб, который нужно найти или создать</param>
    /// <param name="parent">Его родитель</param>
    /// <returns>Найденный обьект</returns>
    static GameObject GetObject(GameObject prefab, Transform parent = null)
    {
        GameObject go = null;
        if (parent == null)
        {
            parent = instance.transform;
        }
        // Compares prefab references, so a copy of a prefab counts as a different prefab.
        for (int i = 0; i < instance.prefabs.Count; i++)
        {
            if (instance.prefabs[i] == prefab)
            {
                List<GameObject> itemPool = poolInstances[i];
                foreach (GameObject p in itemPool)
                {
                    if (!p.activeSelf)
                    {
                        go = p;
                        go.SetActive(true);
                        go.transform.SetParent(parent);
                        go.transform.localScale = Vector3.one;
                        return go;
                    }
                }
                // When no copy is free the pool grows by one, placed at the parent's position; it
                // is not made a child.
                go = Instantiate(prefab, parent.position, parent.rotation);
                go.transform.localScale = Vector3.one;
                go.AddComponent<PoolableHelper>().poolWithThisObject = poolInstances[i];
                poolInstances[i].Add(go);
                return go;
            }
        }
        
        // A prefab not yet known gets its own new list, kept at the same index in prefabs and
        // poolInstances.
        go = Instantiate(prefab, parent.position, parent.rotation);
        go.transform.localScale = Vector3.one;
        var itemPool_ = new List<GameObject>();
        itemPool_.Add(go);
        poolInstances.Add(itemPool_);
        go.AddComponent<PoolableHelper>().poolWithThisObject = itemPool_;
        instance.prefabs.Add(prefab);
        return go;
    }

    /// <summary>
    /// Перегрузка для работы с Enum 
    /// </summary>
    /// <param name="prefabName">префаб частиц</param>
    /// <param name="parent">его родитель</param>
    static GameObject GetObject(Poolable prefabName, Transform parent = null)
    {
        GameObject go = null;
        if (parent == null)
        {
            parent = instance.transform;
        }

        //цикл возвожности использовать уже созданный обьект
        for (int i = 0; i < instance.prefabs.Count; i++)
        {
            // Matches by prefab asset name, so the enum name must equal the prefab name exactly.
            if (instance.prefabs[i].name == prefabName.ToString()) 
            {
                List<GameObject> itemPool = poolInstances[i];
                foreach (GameObject p in itemPool)
                {
                    if (!p.activeSelf)
                    {
                        go = p;
                        go.SetActive(true);
                        go.transform.parent = parent;
                        return go;
                    }
                }
                // A new instance becomes a child of the parent when the pool has no free copy.
                go = Instantiate(instance.prefabs[i], parent);
                go.AddComponent<PoolableHelper>().poolWithThisObject = poolInstances[i];
                poolInstances[i].Add(go);
                return go;
            }
        }
        
        Debug.LogError("Префаб [" + prefabName.ToString() + "] не найден !");
        return null;
    }
    
    /// <summary>
    /// Возвращаем прият в пул через time секунд 
    /// </summary>
    static IEnumerator ReturnToPool(GameObject go, float time = 5)
    {
        int ticket = lastReturns[go] = lastReturns.GetValueOrDefault(go) + 1;
        yield return new WaitForSeconds(time);
        // Skips objects destroyed while they were out of the pool, and objects handed out again
        // since this return started.
        if (go && lastReturns[go] == ticket)
        {
            // Parks the object under the pool at zero local position before marking it free.
            go.transform.parent = instance.transform;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(false);
        }
    }

    static IEnumerator ReturnToPool(GameObject go, TrackingToParent ttp, float time = 5)
    {
        int ticket = lastReturns[go] = lastReturns.GetValueOrDefault(go) + 1;
        yield return new WaitForSeconds(time);
        // The same checks as the other overload.
        if (go && lastReturns[go] == ticket)
        {
            go.transform.parent = instance.transform;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(false);
        }
        // Stops the position updates only after the object has gone back to the pool.
        updateData.Remove(ttp);
    }
    
    void OnDisable()
    {
        // Drops all tracking when the pool is disabled, so no follow entries stay from before.
        updateData.Clear();
        disablooo = true;
    }

    public static void BackToPool(GameObject go)
    {
        if (instance)
        {
            // Returns the object after a short delay, only while a pool instance exists.
            instance.StartCoroutine(ReturnToPool(go, 0.01f));
        }
    }
}
