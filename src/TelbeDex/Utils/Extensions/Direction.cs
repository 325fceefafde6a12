/*
 * Defines four directions: left, right, up and down, plus horizontal and vertical orientations.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Utils.Extensions
{
    public enum Direction { Left, Right, Up, Down }

    public enum Orientation { Horizontal, Vertical }
}
