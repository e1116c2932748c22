/*
 * Tests a list adapter whose rows are named by position and item, and a tag subclass that records
 * which hooks run. Rows reads back only the active children under the node, each as name and y, so
 * rows switched off by a shorter list drop out.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AdapterAndTagTests
{
    class NameAdapter : AbsUITableListAdapter<string>
    {
        public override void BindView(int position, string item, GameObject row)
        {
            row.name = position + " " + item;
        }
    }

    class RecordingTag : AbsUITag
    {
        public List<string> calls = new List<string>();
        public override void CheckEnabled() { calls.Add("CheckEnabled " + _enabled); }
        public override void OnDestroy() { }
        public override void UpdateInfo() { calls.Add("UpdateInfo"); }
        public override void UpdatePosition() { calls.Add("UpdatePosition"); }
    }

    static List<string> Rows(GameObject node)
    {
        var rows = new List<string>();
        for (int i = 0; i < node.transform.childCount; i++)
        {
            GameObject row = node.transform.GetChild(i).gameObject;
            if (row.active) rows.Add(row.name + " " + row.transform.localPosition.y);
        }
        return rows;
    }

    [Fact]
    public void ResetBindsTheRowsInDataOrderUnderTheTable()
    {
        var node = new GameObject("table");
        var adapter = node.AddComponent<NameAdapter>();
        adapter.uiTable = node.AddComponent<UITable>();
        adapter.data.AddRange(new[] { "a", "b", "c" });
        adapter.Reset();
        // UITable's default row height of 40 gives y values of 0, -40 and -80.
        Assert.Equal(new[] { "0 a 0", "1 b -40", "2 c -80" }, Rows(node));
    }

    [Fact]
    public void ResetUsesTheGridWhenThereIsNoTableAndSwitchesSurplusRowsOff()
    {
        var node = new GameObject("grid");
        var adapter = node.AddComponent<NameAdapter>();
        adapter.UIGrid = node.AddComponent<UIGrid>();
        adapter.UIGrid.cellHeight = 30;
        adapter.data.AddRange(new[] { "a", "b", "c" });
        adapter.Reset();
        // With "a" removed, the second Reset rebinds the first two rows to b and c and switches
        // the third off. It stays a child, so childCount is 3 while Rows lists two, 30 apart.
        adapter.data.RemoveAt(0);
        adapter.Reset();
        Assert.Equal(new[] { "0 b 0", "1 c -30" }, Rows(node));
        Assert.Equal(3, node.transform.childCount);
    }

    [Fact]
    public void TagChecksTheNewValueAndUpdatesOnlyWhileEnabled()
    {
        var tag = new RecordingTag();
        tag.Update();
        tag.Enabled = true;
        tag.Update();
        tag.Enabled = false;
        tag.Update();
        // The first Update, made before enabling, records nothing, and each Enabled change calls
        // CheckEnabled with the new value. An enabled Update calls UpdatePosition then UpdateInfo,
        // and the last Update, made after disabling, adds nothing.
        Assert.Equal(new[] { "CheckEnabled True", "UpdatePosition", "UpdateInfo", "CheckEnabled False" }, tag.calls);
    }
}
