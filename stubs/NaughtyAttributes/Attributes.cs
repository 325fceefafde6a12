// Stand-in for NaughtyAttributes' inspector attributes (the package is not available here).
// They only mark members for the editor's inspector, so they carry their arguments and nothing more.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ShowNativePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SliderAttribute : Attribute
    {
        public SliderAttribute(float minValue, float maxValue) { }
    }
}
