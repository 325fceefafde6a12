/*
 * Asset listing the popup prefabs; AllItems exposes them through a read-only wrapper so callers
 * cannot change the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Popups
{
    [CreateAssetMenu(menuName = "Kestrel/Configs/PopupDatabase")]
    public class PopupDB : ScriptableObject
    {
        [SerializeField] private List<Popup> popupList;
        public IEnumerable<Popup> AllItems => popupList.AsReadOnly();
    }
}
