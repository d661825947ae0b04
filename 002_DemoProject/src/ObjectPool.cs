/*
 * Keeps a lazily created singleton that pools letter-page GameObjects by name. GetObj plays page
 * sounds, then reuses the first parked object for that name. If none is parked, it instantiates a
 * prefab loaded once from Resources under "BRARILIO/" and cached. RecycleObj deactivates an object
 * and parks it under its name, so the name GetObj assigns is the pool key.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    private static ObjectPool instance;
    private Dictionary<string, List<GameObject>> pool;
    private Dictionary<string, GameObject> prefabs;
    private ObjectPool()
    {
        pool = new Dictionary<string, List<GameObject>>();
        prefabs = new Dictionary<string, GameObject>();
    }
    public static ObjectPool GetInstance()
    {
        if (instance == null)
        {
            instance = new ObjectPool();
        }
        return instance;
    }
    /// <summary>
    /// 从对象池中获取游戏对象
    /// </summary>
    /// <param name="objName">对象名</param>
    /// <returns></returns>
    public GameObject GetObj(string objName)
    {
        if (objName == "LetterPaper_Seal")
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("盖章");
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("信纸翻页");
        }
        else
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("信纸翻页");
        }
        GameObject obj = null;
        if (pool.ContainsKey(objName) && pool[objName].Count > 0)
        {
            obj = pool[objName][0];
            obj.SetActive(true);
            // Sibling index 2 puts a reused object in the same slot a new one gets below.
            pool[objName][0].transform.SetSiblingIndex(2);
            pool[objName].Remove(obj);
            return obj;
        }
        GameObject prefab = null;
        if (prefabs.ContainsKey(objName))
        {
            prefab = prefabs[objName];
        }
        else
        {
            prefab = Resources.Load<GameObject>("BRARILIO/" + objName);
            prefabs.Add(objName, prefab);
        }
        obj = GameObject.Instantiate(prefab);
        // Requires the LookAtTheLetterPanel clone to be open. If GameObject.Find finds no object
        // at this path it returns null, and this line throws NullReferenceException.
        obj.transform.SetParent(GameObject.Find("Canvas(Clone)/PopUp/LookAtTheLetterPanel(Clone)/LetterPaper").gameObject.transform, false);

        obj.transform.SetSiblingIndex(2);
        // Replaces the "(Clone)" suffix that Instantiate adds, so RecycleObj files the object
        // under objName.
        obj.name = objName;

        return obj;
    }
    /// <summary>
    /// 回收游戏对象
    /// </summary>
    /// <param name="obj">游戏物体对象</param>
    public void RecycleObj(GameObject obj)
    {
        obj.SetActive(false);
        if (pool.ContainsKey(obj.name))
        {
            pool[obj.name].Add(obj);
        }
        else
        {
            pool.Add(obj.name, new List<GameObject> { obj });
        }
    }
    private void Start()
    {

    }
    private void Update()
    {
        
    }
}
