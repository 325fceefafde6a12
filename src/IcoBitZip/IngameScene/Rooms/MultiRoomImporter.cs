/*
 * Asset holding a set of room textures together with the color preset used to read them.
 */
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms
{
    [CreateAssetMenu(menuName = "IcoBitZip/MultiRoomImporter")]
    class MultiRoomImporter : ScriptableObject
    {
        public Texture2D[] textures;
        public RoomImagePreset preset;
    }
}
