/*
 * Specializes ProxyFor for PlayerBody and adds no members of its own.
 */
using Obbera.InteractableObjects;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
    public class PlayerHitbox : ProxyFor<PlayerBody>
    {

    }
}
