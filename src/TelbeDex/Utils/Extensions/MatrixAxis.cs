/*
 * Two-valued enum naming the X and Y axes.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Obbera.TelbeDex.Utils.Extensions
{
    public enum MatrixAxis
    {
        X,
        Y
    }
}
