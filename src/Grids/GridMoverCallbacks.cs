/*
 * Delegate shapes for a grid mover's cell and direction change notifications.
 */
using UnityEngine;

namespace Obbera.Grids
{
    public delegate void GridPosChangeCallback(Vector2Int previous, Vector2Int current);

    public delegate void DirectionChangedCallback(Vector2 previous, Vector2 current);
}
