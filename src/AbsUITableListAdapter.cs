/*
 * Binds list data to an NGUI UITable or UIGrid and lays it out again after each reset.
 */
using UnityEngine;
using Jalrinor.Components;
using Jalrinor.UI;
using Jalrinor.Utils;

/// <summary>
/// 继承<c>AbsListAdapter</c>类
/// 通过重写方法, 对UITable进行控制和绑定数据.
/// </summary>
public abstract class AbsUITableListAdapter<T> : AbsListAdapter<T>
{
    /// <summary>
    /// The UITable reference.
    /// </summary>
    public UITable uiTable;
    public UIGrid UIGrid;

    public override void Reset()
    {
        base.Reset();
        // The table is used when set. Otherwise the grid is repositioned, so one of them must be
        // assigned.
        if (uiTable != null)
        {
            uiTable.Reposition();
        }
        else
        {
            UIGrid.Reposition();
        }
    }
}
