// Stand-in for NaughtyAttributes' inspector attributes (the package is not available here).
// They only mark members for the editor's inspector, so they carry their arguments and nothing more.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; }
        public ButtonAttribute(string text = null) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ShowNativePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredAttribute : Attribute
    {
        public string Message { get; }
        public RequiredAttribute(string message = null) { Message = message; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition { get; }
        public ShowIfAttribute(string condition) { Condition = condition; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SliderAttribute : Attribute
    {
        public float MinValue { get; }
        public float MaxValue { get; }
        public SliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
    }
}
