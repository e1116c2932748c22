using System.Collections.Generic;
using UnityEngine;

namespace Jalrinor.Utils
{
    /// <summary>
    /// Binds a data list to the rows under this node: one row per item, in order, reused across
    /// Resets; rows left over are switched off.
    /// </summary>
    public abstract class AbsListAdapter<T> : MonoBehaviour
    {
        public List<T> data = new List<T>();

        /// <summary>Fills the row at position with its item.</summary>
        public abstract void BindView(int position, T item, GameObject row);

        public virtual void Reset()
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (i == transform.childCount)
                {
                    new GameObject("row " + i).transform.parent = transform;
                }
                GameObject row = transform.GetChild(i).gameObject;
                row.active = true;
                BindView(i, data[i], row);
            }
            for (int i = data.Count; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.active = false;
            }
        }
    }
}
