// Stand-in for the Spine runtime (Spine, Spine.Unity): draws nothing; it only remembers
// the animation last set. The host program fills SkeletonData.Animations.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string name { get; }

        public float duration { get; }
    }

    public class SkeletonData
    {
        public List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in Animations)
            {
                if (animation.name == animationName)
                {
                    return animation;
                }
            }
            return null;
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData { get; } = new SkeletonData();
    }

    public class AnimationState
    {
        public AnimationStateData Data { get; } = new AnimationStateData();

        public string CurrentAnimationName { get; private set; }

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is taken, even one not in Animations; Spine throws for an unknown name.
            CurrentAnimationName = animationName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public AnimationState state { get; } = new AnimationState();
    }
}
