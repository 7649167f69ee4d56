// Stand-in for NGUI's layout: grids and tables that place their active children, scroll views and the scroll spring.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    protected void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> children = ActiveChildren(transform);
        for (int i = 0; i < children.Count; i++)
        {
            // All children go in one row at x = i × cellWidth, while NGUI's grid can wrap into
            // rows by maxPerLine and cellHeight.
            children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
        }
    }

    internal static List<Transform> ActiveChildren(Transform t)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) list.Add(t.GetChild(i));
        return list;
    }
}

public class UITable : MonoBehaviour
{
    public int columns;

    protected void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> children = UIGrid.ActiveChildren(transform);
        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        int rows = (children.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < children.Count; i++)
        {
            UIWidget w = children[i].GetComponent<UIWidget>();
            if (w == null) continue;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], w.width);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], w.height);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < children.Count; c++)
            {
                Transform child = children[r * cols + c];
                child.localPosition = new Vector3(x, y, child.localPosition.z);
                x += colWidth[c];
            }
            y -= rowHeight[r];
        }
    }
}

public class UIScrollView : MonoBehaviour
{
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    const float strength = 10f;

    protected void Update()
    {
        Vector3 pos = transform.localPosition;
        // Moves only the transform, while NGUI's spring also shifts its panel's clip offset.
        Vector3 next = pos + (target - pos) * Mathf.Clamp01(strength * Time.deltaTime);
        if ((target - next).magnitude < 1f)
        {
            next = target;
            enabled = false;
        }
        transform.localPosition = next;
    }
}
