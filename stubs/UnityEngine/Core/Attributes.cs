// Stand-in for UnityEngine's attributes used by the game (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>Serializes a private field (Unity's inspector and Instantiate copy it).</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute { }

    /// <summary>AddComponent adds the listed components first when they are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }

    /// <summary>Editor menu entry for creating the asset; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
        public string menuName { get; set; }
    }

    /// <summary>Inspector heading; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>Editor picking hint; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute { }

    /// <summary>With Application.isPlaying false, only behaviours carrying this get engine messages.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
