/*
 * Turns a texture into a RoomDefinition: each pixel whose color is in the preset becomes an item
 * entry at a room-local cell, and other pixels are logged as warnings.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms
{
    public class RoomImageLoader {
        private RoomImagePreset preset;
        private Dictionary<Color, RoomItem> dict;

        public RoomImageLoader(RoomImagePreset preset) {
            this.preset = preset;
            dict = preset.Load();
        }

        public RoomDefinition Load(Texture2D texture) {
            var def = new RoomDefinition();

            var width = texture.width;
            var height = texture.height;

            var regex = new Regex(@"#[^#]+#");
            // The texture name must hold the door requirement between two '#' signs, so a name
            // containing #3# gives 3.
            string match = regex.Matches(texture.name)[0].Value.Trim(new char[] { '#' });

            Debug.Log(match);

            def.doorRequirement = int.Parse(match);
            def.halfSize = new Vector2Int(width / 2, height / 2) + Vector2Int.one;
            for ( int i = 0; i < width; i++ ) {
                for ( int j = 0 ; j < height; j++ ) {
                    var col = texture.GetPixel(i,j);
                    if ( dict.ContainsKey(col) ) {
                        // For an 8 by 6 texture halfSize is (5,4), so pixel (0,0) maps to (-3,-2)
                        // and pixel (7,5) maps to (4,3), the first and last cells inside the
                        // walls.
                        var pos = new Vector2Int(i, j) - def.halfSize + Vector2Int.one * 2;
                        def.entries.Add(new RoomDefinition.Entry(pos, dict[col]));
                    } else {
                        Debug.LogWarningFormat("No entry found for {0}", col);
                    }
                }
            }

            return def;
        }
    }
}
