// Stand-in for the Spine runtime: a SkeletonGraphic whose animation state keeps the animations set
// or queued on it, in order.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public readonly List<string> animations = new List<string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop) => animations.Add(animationName);
        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay) => animations.Add(animationName);
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.Behaviour
    {
        public AnimationState AnimationState = new AnimationState();
    }

    public class SpineAnimation : Attribute { }
}
