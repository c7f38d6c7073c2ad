// Stand-in for the FullInspector inspector package (not served): the attributes the project's
// settings carry, which only steer the editor's inspector, and its ScriptableObject base class.
using System;
using UnityEngine;

namespace FullInspector
{
    public enum CommentType
    {
        None,
        Warning
    }

    public class InspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class InspectorCategoryAttribute : InspectorAttribute
    {
        public InspectorCategoryAttribute(string category) { }
    }

    public sealed class InspectorCollapsedFoldoutAttribute : InspectorAttribute { }
    public sealed class InspectorDisabledAttribute : InspectorAttribute { }
    public sealed class InspectorDividerAttribute : InspectorAttribute { }
    public sealed class InspectorHidePrimaryAttribute : InspectorAttribute { }
    public sealed class InspectorIndentAttribute : InspectorAttribute { }
    public sealed class ShowInInspectorAttribute : InspectorAttribute { }
    public sealed class NotSerializedAttribute : InspectorAttribute { }

    public sealed class InspectorCommentAttribute : InspectorAttribute
    {
        public InspectorCommentAttribute(CommentType type, string comment) { }
    }

    public sealed class InspectorHeaderAttribute : InspectorAttribute
    {
        public InspectorHeaderAttribute(string header) { }
    }

    public sealed class InspectorHideIfAttribute : InspectorAttribute
    {
        public InspectorHideIfAttribute(string memberName) { }
    }

    public sealed class InspectorShowIfAttribute : InspectorAttribute
    {
        public InspectorShowIfAttribute(string memberName) { }
    }

    public sealed class InspectorMarginAttribute : InspectorAttribute
    {
        public InspectorMarginAttribute(int margin) { }
    }

    public sealed class InspectorNameAttribute : InspectorAttribute
    {
        public InspectorNameAttribute(string displayName) { }
    }

    public sealed class InspectorOrderAttribute : InspectorAttribute
    {
        public InspectorOrderAttribute(double order) { }
    }

    public sealed class InspectorRangeAttribute : InspectorAttribute
    {
        public InspectorRangeAttribute(float min, float max) { }
    }

    public sealed class InspectorTooltipAttribute : InspectorAttribute
    {
        public InspectorTooltipAttribute(string tooltip) { }
    }

    public class FullSerializerSerializer
    {
    }

    /// <summary>
    /// Empty here, so TSerializer is ignored. FullInspector's own base class serializes the asset's
    /// fields through that serializer, including types such as dictionaries that Unity's serializer
    /// skips.
    /// </summary>
    public class BaseScriptableObject<TSerializer> : ScriptableObject
    {
    }
}
