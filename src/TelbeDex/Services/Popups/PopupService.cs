/*
 * Spawns and hides popups, keeping at most one instance per popup type, keyed by each prefab's
 * runtime type from the database. Prepare must supply the flag and layering services before any
 * popup spawns, and OnSpawned builds the entries. A spawned popup is parented to the layer named
 * by its prefab's canvas and layer IDs. It raises the fader flag if it fades the background and
 * the blocker flag if it blocks input. Hiding lowers those same flags and marks the entry
 * inactive, so the next request instantiates a new popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Layering;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Popups {
    public class PopupService : Service {
        public const string BlockerPopupFlag = "BlockerPopup";
        public const string FaderPopupFlag = "FaderPopup";

        [SerializeField] private PopupDB database;
        [SerializeField] private Canvas canvasPrefab;

        /// <summary>
        /// One entry per prefab type; the lookup key must equal T exactly, so requesting a base
        /// type throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, Entry> entries;
        private Dictionary<string, Canvas> canvasByID;
        private Canvas defaultCanvas;
        private FlagService flagService;
        private LayeringService layeringService;

        public void Prepare(FlagService flagService, LayeringService layeringService) {
            this.flagService = flagService;
            this.layeringService = layeringService;
        }

        public override void Verify() {
        }

        protected override void OnSpawned() {
            PreparePopupsFromDatabase();
        }

        private void PreparePopupsFromDatabase() {
            // ToDictionary throws ArgumentException if two database items share a runtime type.
            entries = database.AllItems.ToDictionary(p => p.GetType(), p => new Entry(p));
        }

        public T SpawnOrGetPopup<T>(Action<T> onSpawned = null) where T : Popup {
            Entry e = entries[typeof(T)];
            T instance;
            if (e.state == Entry.State.Inactive) {
                instance = Instantiate(e.prefab, ParentFor(e).transform) as T;
                e.state = Entry.State.Active;

                // The callback sees the new instance before Init, so any setup done there comes
                // before the handle is stored and the flags are raised.
                if (onSpawned != null) {
                    onSpawned(instance);
                }

                e.instanceHandle = instance.Init(this);
                
                OnPopupSpawned(instance);
            } else {
                // An already active popup is returned as it is, and onSpawned is not invoked
                // again.
                instance = (T) e.instanceHandle.Popup;
            }

            return instance;
        }

        private UILayer ParentFor(Entry entry) {
            return layeringService.GetLayer(entry.prefab.CanvasID, entry.prefab.LayerID);
        }

        private void OnPopupSpawned(Popup popup) {
            if (popup.FadesBG) {
                flagService.SetFlagToRaisedBy(FaderPopupFlag, popup);
            }

            if (popup.BlocksInput) {
                flagService.SetFlagToRaisedBy(BlockerPopupFlag, popup);
            }
        }

        private void OnPopupHidden(Popup popup) {
            if (popup.FadesBG) {
                flagService.SetFlagToLoweredBy(FaderPopupFlag, popup);
            }

            if (popup.BlocksInput) {
                flagService.SetFlagToLoweredBy(BlockerPopupFlag, popup);
            }
        }

        public void HidePopup<T>() where T : Popup {
            HidePopup(typeof(T));
        }

        public void HidePopup(Type t) {
            Entry e = entries[t];

            e.instanceHandle.HidePopup();
            OnPopupHidden(e.instanceHandle.Popup);
            e.state = Entry.State.Inactive;
        }

        private class Entry {
            public Popup prefab;
            public Popup.Handle instanceHandle;
            public State state;

            public Entry(Popup prefab) {
                this.prefab = prefab;
            }

            public enum State {
                Inactive,
                Active
            }
        }
    }
}
