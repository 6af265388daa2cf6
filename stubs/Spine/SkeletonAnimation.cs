// Stands in for the Spine runtime's Unity component that plays a skeleton's animations.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
    public class SkeletonAnimation : MonoBehaviour {
        /// <summary>Length in seconds of each animation by name; names not listed last 1 second.</summary>
        public Dictionary<string, float> durations = new Dictionary<string, float>();

        /// <summary>Made with the component, so other scripts can use it in their Awake and Start.</summary>
        public AnimationState state;

        public SkeletonAnimation () {
            state = new AnimationState(DurationOf, animationName => Engine.Print("spine", name + " " + animationName));
        }

        float DurationOf (string animationName) {
            float duration;
            return durations.TryGetValue(animationName, out duration) ? duration : 1f;
        }

        public void Update () {
            state.Update(Time.deltaTime);
        }
    }
}
