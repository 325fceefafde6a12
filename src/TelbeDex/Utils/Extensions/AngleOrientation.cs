/*
 * Two-valued enum distinguishing clockwise from counterclockwise orientation.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Obbera.TelbeDex.Utils.Extensions
{
    public enum AngleOrientation
    {
        Clockwise,
        CounterClockwise
    }
}
