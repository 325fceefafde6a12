using UnityEngine;

namespace Obbera.Grids
{
    /// <summary>
    /// Supplies the direction GridInput uses when it does not read the keyboard.
    /// </summary>
    public interface IGridDirectionProvider
    {
        Vector2 Direction { get; }
    }
}
