/*
 * Specializes TriggerFor for PlayerBody and adds no members of its own.
 */
using Obbera.InteractableObjects;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
  

    public class PlayerChecker : TriggerFor<PlayerBody>
    {

    }
}
