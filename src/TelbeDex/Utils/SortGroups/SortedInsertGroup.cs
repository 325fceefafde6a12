using UnityEngine;

namespace Obbera.TelbeDex.Utils.SortGroups
{
    /// <summary>
    /// Keeps its elements as children in ascending Priority, so higher priorities come later and
    /// draw on top. An element goes after the others of equal priority.
    /// </summary>
    public class SortedInsertGroup : MonoBehaviour
    {
        public void Insert(SortedInsertElement element)
        {
            var child = element.transform;
            child.SetParent(transform, false);
            var last = transform.childCount - 1;
            child.SetSiblingIndex(last);

            for (int i = 0; i < last; i++)
            {
                var other = transform.GetChild(i).GetComponent<SortedInsertElement>();
                if (other != null && other.Priority > element.Priority)
                {
                    child.SetSiblingIndex(i);
                    return;
                }
            }
        }
    }
}
