// Stand-in for NaughtyAttributes: AnimatorParamAttribute (needs UnityEngine.AnimatorControllerParameterType).
using System;
using UnityEngine;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class AnimatorParamAttribute : Attribute
    {
        public string AnimatorName { get; private set; }
        public AnimatorControllerParameterType? AnimatorParamType { get; private set; }
        public AnimatorParamAttribute(string animatorName, AnimatorControllerParameterType animatorParamType) { AnimatorName = animatorName; AnimatorParamType = animatorParamType; }
    }
}
