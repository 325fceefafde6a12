/*
 * Marks a layer object and caches its required SortedInsertElement, fetching it on first access
 * and again if the cached one is destroyed.
 */
using Obbera.TelbeDex.Utils.SortGroups;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Layering
{
    [RequireComponent(typeof(SortedInsertElement))]
    public class UILayer : MonoBehaviour
    {

        private SortedInsertElement sortElement;
        public SortedInsertElement SortElement => sortElement != null ? sortElement : (sortElement = GetComponent<SortedInsertElement>());
    }
}
