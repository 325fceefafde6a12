/*
 * Defines a parameterless callback and a delegate taking an effect constrained to
 * VisualEffectBase.
 */
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects
{
    public delegate void VfxCallback();
    public delegate void VfxConfigAction<T>(T effect) where T : VisualEffectBase;
}
