using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of a prefab (FX, texts, sound sources): the copies wait inactive; Get hands out one that is inactive
/// (the caller activates it) and makes a new copy when all are in use.
/// </summary>
[Serializable]
public class PoolSystem
{
    public List<GameObject> Pool = new List<GameObject>();

    private GameObject prefab;
    private Transform parent;

    public bool IsInitialized { get; private set; }

    public void GeneratePoolFromPrefab(GameObject prefab, int count, Transform parent = null)
    {
        this.prefab = prefab;
        this.parent = parent;

        if (prefab == null)
            return;

        for (int i = 0; i < count; ++i)
        {
            CreateElement();
        }
        IsInitialized = true;
    }

    /// <summary> An inactive copy (a new one when all are in use); null when the pool has no prefab. </summary>
    public GameObject Get()
    {
        Pool.RemoveAll(x => x == null);

        for (int i = 0; i < Pool.Count; ++i)
        {
            if (!Pool[i].activeSelf)
            {
                return Pool[i];
            }
        }

        if (prefab == null)
            return null;

        return CreateElement();
    }

    private GameObject CreateElement()
    {
        GameObject element = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (parent != null)
        {
            element.transform.SetParent(parent, false);
        }
        element.SetActive(false);
        Pool.Add(element);
        return element;
    }
}
