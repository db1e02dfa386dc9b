using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive instances of one prefab on a stack; a spawn pops one and a save pushes it back,
/// so the same instance is reused rather than destroyed.
/// </summary>
public class HummingObjectPool
{
    private GameObject Obj;
    private GameObject ParentObj;
    //풀링을 지원하기 위한 스택
    private Stack<GameObject> ObjectPool;

    public HummingObjectPool(GameObject obj, int count, GameObject parent, bool addCount = false)
    {
        Obj = obj;
        ParentObj = parent;

        MakeObjectPool(count);
    }

    //풀링을 만들어준다.
    private void MakeObjectPool(int count, bool nguiuse = false)
    {
        GameObject go = null;
        ObjectPool = new Stack<GameObject>(count);

        if (nguiuse) {
            //NGUI
        } else
        {
            for (int i = 0; i < count; i++)
            {
                go = Object.Instantiate(Obj, ParentObj.transform);
                go.SetActive(false);
                // Renaming to the instance id gives each copy a distinct name in the hierarchy.
                go.name = go.GetInstanceID().ToString();

                ObjectPool.Push(go);    //Stack에 캐싱되어 있는 오브젝트 담기
            }
        }
    }

    //Create Object: 생성하여 가져옴
    public GameObject SpawnObject(Vector3 pos, Quaternion qt)
    {
        //만일 오브젝트가 없다면 새로 만들어준다. -> 풀 용량이 모자를 때
        if(ObjectPool.Count == 0)
        {
            // An empty stack grows by one new instance, so a spawn never fails for lack of stock;
            // the pool keeps that extra instance once it is saved back.
            MakeObjectPool(1);
        }

        GameObject go = ObjectPool.Pop();
        go.transform.position = pos;
        // An identity rotation leaves the rotation as it was; SaveObject resets it to identity, so
        // a reused object still starts unrotated.
        if(qt != Quaternion.identity)
        {
            go.transform.localRotation = qt;
        }

        go.SetActive(true);
        // Every pooled prefab must carry a HummingObject component, or this throws after the
        // object is already active.
        go.GetComponent<HummingObject>().Spawn();
        return go;
    }

    //Create UI
    public GameObject SpawnUI(Vector3 pos, Quaternion qt)
    {
        //만일 오브젝트가 없다면 새로 만들어준다. -> 풀 용량이 모자를 때
        if (ObjectPool.Count == 0)
        {
            MakeObjectPool(1);
        }

        GameObject go = ObjectPool.Pop();
        go.GetComponent<RectTransform>().position = pos;
        if (qt != Quaternion.identity)
        {
            go.transform.localRotation = qt;
        }

        go.SetActive(true);
        go.GetComponent<HummingObject>().Spawn();
        return go;
    }

    public GameObject SpawnValueUI(Vector3 pos, Quaternion qt, string value)
    {
        //만일 오브젝트가 없다면 새로 만들어준다. -> 풀 용량이 모자를 때
        if (ObjectPool.Count == 0)
        {
            MakeObjectPool(1);
        }

        GameObject go = ObjectPool.Pop();
        go.GetComponent<RectTransform>().position = pos;
        if (qt != Quaternion.identity)
        {
            go.transform.localRotation = qt;
        }

        go.SetActive(true);
        go.GetComponent<HummingObject>().Spawn(value);
        return go;
    }

    //Destory Object: 사용한 객체를 다시 풀에 자동 적재한다.
    public void SaveObject(GameObject obj)
    {
        // A second save of the same object would push it twice and hand one instance to two
        // spawns; Contains is a linear scan of the stack.
        if (CheckSave(obj))
        {
            //이미 저장되어 있는 경우
            return;
        }

        // Position and rotation are reset before deactivating so the next spawn starts from a
        // known state.
        obj.transform.position = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.SetActive(false);
        ObjectPool.Push(obj);
    }

    public bool CheckSave(GameObject obj)
    {
        if (ObjectPool.Contains(obj))
        {
            return true;
        }

        return false;
    }
}
