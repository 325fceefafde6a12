using UnityEngine;

namespace Obbera.TelbeDex.Utils.SortGroups
{
    /// <summary>
    /// A child that a SortedInsertGroup places by Priority.
    /// </summary>
    public class SortedInsertElement : MonoBehaviour
    {
        [SerializeField] private int priority;

        public int Priority
        {
            get => priority;
            set => priority = value;
        }
    }
}
