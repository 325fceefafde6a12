/*
 * Opens the quest popup when this GameObject's button is clicked. Start fetches the popup service
 * and adds the click listener, so clicks only work after Start has run.
 */
using Obbera.IcoBitZip.Ui;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    [RequireComponent(typeof(Button))]
    public class QuestButton : MonoBehaviour {
        PopupService popupService;
        void Start() {
            popupService = ServiceManager.Get<PopupService>();
            Button b = GetComponent<Button>();
            b.onClick.AddListener(SpawnQuestPopup);
        }
        void SpawnQuestPopup() {
            popupService.SpawnOrGetPopup<QuestPopup>(null);
        }
    }
}
