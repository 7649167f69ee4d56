// Stand-in for NGUI's helpers: NGUITools.AddChild, BetterList, the UI camera's input switches and the event trigger.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}

public class BetterList<T>
{
    T[] buffer = new T[8];
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        int i = System.Array.IndexOf(buffer, item, 0, size);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int i)
    {
        // No range check: an index outside 0 to size − 1 makes the copy throw, where NGUI's
        // BetterList ignores it.
        System.Array.Copy(buffer, i + 1, buffer, i, size - i - 1);
        buffer[--size] = default(T);
    }
}

public class UICamera : MonoBehaviour
{
    public bool useMouse = true;
    public bool useTouch = true;
}

public class UIEventTrigger : MonoBehaviour
{
}
