/*
 * Keeps a renderer's material in step with the customization service's active skin. It applies the
 * current skin on Start and applies every later change until the object is destroyed.
 */
using UnityEngine;
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.Store;
using Obbera.TelbeDex.Services;


namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{

    public class PlayerBodySkinChanger : MonoBehaviour
    {

        [SerializeField]
        private Renderer renderer;

        private CustomizationService customizationService;

        public void Start()
        {
            customizationService = ServiceManager.Get<CustomizationService>();

            customizationService.ActiveSkinChanged += OnSkinChanged;
            // Applied once right away so the renderer shows the current skin before any change
            // event arrives.
            OnSkinChanged(customizationService.ActiveSkin);
        }

        private void OnDestroy()
        {
            customizationService.ActiveSkinChanged -= OnSkinChanged;
        }

        private void OnSkinChanged(Store.Unlockables.UnlockableSkin activeSkin)
        {
            renderer.material = activeSkin.Material;
        }
    }
}
