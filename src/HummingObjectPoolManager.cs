/*
 * Keeps one HummingObjectPool per entry of the inspector-filled PoolTable, stored under that
 * entry's KeyName, and passes spawn and save requests on to the pool under a given key.
 * MakeObjectPool has to run before any Spawn or Save call, because Pools starts empty. The first
 * Awake sets the static instance so other scripts can reach the manager without holding a
 * reference.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class HummingObjectPoolManager : MonoBehaviour
{
    public static HummingObjectPoolManager instance = null;

    /// <summary>
    /// One pool definition: Count is how many prefab copies are made up front, and a null Parent
    /// makes the copies children of the manager's own GameObject.
    /// </summary>
    [Serializable]
    public struct ObjectInfo
    {
        public string KeyName;
        public GameObject Prefab;
        public GameObject Parent;
        public int Count;
    }

    /**
     * 키값을 이용해서 캐싱 테이블에 접근할 수 있도록 
     * 딕셔너리 자료형을 사용한다.
     * 개발자는 여기에 풀링을 이용할 객체를 만든다.
     */
    private Dictionary<string, HummingObjectPool> Pools = new Dictionary<string, HummingObjectPool>();
    private Dictionary<string, HummingObjectPool> ActivePools = new Dictionary<string, HummingObjectPool>();

    public ObjectInfo[] PoolTable;

    private void Awake()
    {
        // Only the first manager to wake becomes instance; later ones still run but are not
        // reachable through it.
        if(instance == null)
        {
            instance = this;
        }
    }

    //풀에 사용할 객체를 생성한다.
    public void MakeObjectPool()
    {
        // Each call adds every table entry again, and Dictionary.Add throws ArgumentException on a
        // key already present, so this runs once and KeyName values must be distinct.
        for(int i = 0; i < PoolTable.Length; i++)
        {
            HummingObjectPool pool = null;
            if(PoolTable[i].Parent != null)
            {
                pool = new HummingObjectPool(PoolTable[i].Prefab, PoolTable[i].Count, PoolTable[i].Parent);
            }
            else
            {
                pool = new HummingObjectPool(PoolTable[i].Prefab, PoolTable[i].Count, this.gameObject);
            }

            Pools.Add(PoolTable[i].KeyName, pool);
        }
    }

    //pool에 있는 객체를 생성
    public GameObject SpawnObject(string key, Vector3 pos, Quaternion qt)
    {
        HummingObjectPool ho = null;
        // The key must be one registered by MakeObjectPool; for any other key ho stays null and
        // the next line throws.
        Pools.TryGetValue(key, out ho);
        GameObject obj = ho.SpawnObject(pos, qt);
        return obj;
    }

    //pool에 있는 객체를 생성 - UI
    public GameObject SpawnUI(string key, Vector3 pos, Quaternion qt)
    {
        HummingObjectPool ho = null;
        Pools.TryGetValue(key, out ho);
        GameObject obj = ho.SpawnUI(pos, qt);
        return obj;
    }

    public GameObject SpawnValueUI(string key, Vector3 pos, Quaternion qt, string value)
    {
        HummingObjectPool ho = null;
        Pools.TryGetValue(key, out ho);
        GameObject obj = ho.SpawnValueUI(pos, qt, value);
        return obj;
    }

    //pool에 객체를 저장(삭제)
    public void SaveObject(string key, GameObject obj)
    {
        HummingObjectPool ho = null;
        // The pool ignores obj if it is already stored, so saving the same object twice does not
        // put it in the pool twice.
        Pools.TryGetValue(key, out ho);
        ho.SaveObject(obj);
    }
}
