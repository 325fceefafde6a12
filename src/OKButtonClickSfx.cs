using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a sound on every button click. The default id is set where the field is declared.
/// </summary>
[RequireComponent(typeof(Button))]
public class OKButtonClickSfx : MonoBehaviour
{
    private string soundId = "ui-button-negative-click";

    private AudioService audioService;

    private void Start()
    {
        audioService = ServiceManager.Get<AudioService>();
        GetComponent<Button>().onClick.AddListener(PlaySound);
    }

    private void PlaySound() {
        audioService.SoundEffectTriggered(soundId);
    }

    /// <summary>
    /// A value set before Start runs is kept.
    /// </summary>
    public void setSoundId(string soundId)
    {
        this.soundId = soundId;
    }
}
