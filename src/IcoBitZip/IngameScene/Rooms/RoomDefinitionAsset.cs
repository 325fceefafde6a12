/*
 * Stores a room definition as an asset. The inspector button runs Load, which reads the texture
 * through the preset and replaces data with the result.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms
{
    [CreateAssetMenu(menuName = "IcoBitZip/RoomAsset")]
    public class RoomDefinitionAsset : ScriptableObject {
        public RoomDefinition data;

        public Texture2D texture;

        public RoomImagePreset preset;

        [Button]
        public void Load()
        {
            var importer = new RoomImageLoader(preset);
            data = importer.Load(texture);
        }
    }
}
