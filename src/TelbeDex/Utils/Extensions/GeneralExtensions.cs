using UnityEngine;

namespace Obbera.TelbeDex.Utils.Extensions {
    /// <summary>
    /// All extensions that do not comfortably fit into the other categories are collected here
    /// </summary>
    public static class GeneralExtensions {
        /// <summary>
        /// True for any non-empty string, including one of only whitespace.
        /// </summary>
        public static bool IsValidInput(this string me) {
            return me != null && me.Length > 0;
        }

        /// <summary>
        /// Colors a string, does NOT split the string into multiple lines and colors each line, instead keeps it as is
        /// </summary>
        public static string ColoredSingleLine(this string str, Color color) {
            // Only RGB is written, so alpha is dropped. Color.red gives
            // "<color=#FF0000>text</color>".
            var hexText = ColorUtility.ToHtmlStringRGB(color);
            return $"<color=#{hexText}>{str}</color>";
        }

        public static Transform AddEmptyChild(this GameObject parent, string name=null) 
            => AddEmptyChild(parent.transform, name);

        public static Transform AddEmptyChild(this Transform parent, string name=null) {
            var obj = new GameObject(name);
            // SetParent keeps the world position, so the child stays at the world origin, not at
            // the parent's local origin.
            obj.transform.SetParent(parent);
            return obj.transform;
        }
    }
}
