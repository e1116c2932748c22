// Stand-in for NGUI, outside code that no registry serves: only the members these controls call,
// written from their callers. Anchors and stretches hold their settings; tables and grids place rows.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { Center, Left, Right, Top, Bottom }

    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public Vector2 relativeOffset;
}

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both }

    public Camera uiCamera;
    public GameObject container;
    public Style style = Style.None;
    public Vector2 relativeSize = Vector2.one;
}

public static class NGUITools
{
    /// <summary>The object's own T, else its nearest parent's.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform node = go.transform; node != null; node = node.parent)
        {
            T found = node.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Places the active children of a node in order, one step apart downwards.</summary>
    internal static void Stack(Transform node, float step)
    {
        int row = 0;
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            if (child.gameObject.active) child.localPosition = new Vector3(0, 0 - step * row++, 0);
        }
    }
}

public class UITable : MonoBehaviour
{
    public float rowHeight = 40;
    public void Reposition() { NGUITools.Stack(transform, rowHeight); }
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 40;
    public void Reposition() { NGUITools.Stack(transform, cellHeight); }
}
