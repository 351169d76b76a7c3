// Stand-in for NaughtyAttributes: the inspector attributes and enums the game uses — plain data holders (no editor drawing).
using System;
using System.Collections;
using System.Collections.Generic;

namespace NaughtyAttributes
{
    public enum EButtonEnableMode { Always, Editor, Playmode }
    public enum EInfoBoxType { Normal, Warning, Error }
    public enum EConditionOperator { And, Or }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; private set; }
        public EButtonEnableMode SelectedEnableMode { get; private set; }
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always) { Text = text; SelectedEnableMode = enabledMode; }
    }

    public abstract class ConditionAttribute : Attribute
    {
        public string[] Conditions { get; private set; }
        public EConditionOperator ConditionOperator { get; private set; }
        public bool Inverted { get; protected set; }
        public string Enum { get; private set; }
        public object EnumValue { get; private set; }
        protected ConditionAttribute(string condition) { Conditions = new[] { condition }; ConditionOperator = EConditionOperator.And; }
        protected ConditionAttribute(EConditionOperator conditionOperator, params string[] conditions) { Conditions = conditions; ConditionOperator = conditionOperator; }
        /// <summary>
        /// The enum value is taken as any object and a null is kept, where NaughtyAttributes takes
        /// an Enum and throws ArgumentNullException on null.
        /// </summary>
        protected ConditionAttribute(string enumName, object enumValue) : this(enumName) { Enum = enumName; EnumValue = enumValue; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ShowIfAttribute : ConditionAttribute
    {
        public ShowIfAttribute(string condition) : base(condition) { }
        public ShowIfAttribute(string enumName, object enumValue) : base(enumName, enumValue) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class HideIfAttribute : ConditionAttribute
    {
        public HideIfAttribute(string condition) : base(condition) { Inverted = true; }
        public HideIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { Inverted = true; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class EnableIfAttribute : ConditionAttribute
    {
        public EnableIfAttribute(string condition) : base(condition) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class DisableIfAttribute : ConditionAttribute
    {
        public DisableIfAttribute(string condition) : base(condition) { Inverted = true; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class RequiredAttribute : Attribute
    {
        public string Message { get; private set; }
        public RequiredAttribute(string message = null) { Message = message; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ExpandableAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class FoldoutAttribute : Attribute
    {
        public string Name { get; private set; }
        public FoldoutAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string Name { get; private set; }
        public BoxGroupAttribute(string name = "") { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Text { get; private set; }
        public EInfoBoxType Type { get; private set; }
        public InfoBoxAttribute(string text, EInfoBoxType type = EInfoBoxType.Normal) { Text = text; Type = type; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class LabelAttribute : Attribute
    {
        public string Label { get; private set; }
        public LabelAttribute(string label) { Label = label; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class MinMaxSliderAttribute : Attribute
    {
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
        public MinMaxSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SceneAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class TagAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EnumFlagsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class AllowNestingAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { Width = width; Height = height; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ShowNativePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class ValidateInputAttribute : Attribute
    {
        public string CallbackName { get; private set; }
        public string Message { get; private set; }
        public ValidateInputAttribute(string callbackName, string message = null) { CallbackName = callbackName; Message = message; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string CallbackName { get; private set; }
        public OnValueChangedAttribute(string callbackName) { CallbackName = callbackName; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DropdownAttribute : Attribute
    {
        public string ValuesName { get; private set; }
        public DropdownAttribute(string valuesName) { ValuesName = valuesName; }
    }
}
