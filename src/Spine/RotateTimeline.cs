/*
 * Spine timeline that keys one bone's rotation and blends the bone toward the keyed angle. Keys
 * are stored flat as time and angle pairs. Apply finds the surrounding pair with
 * Animation.binarySearch, eases between the two keys with the inherited curve, and moves the bone
 * by alpha of its gap to the setup rotation plus the keyed angle. Each difference is wrapped into
 * -180..180, so the bone turns the shorter way round.
 */
using UnityEngine;

namespace Spine {
    public class RotateTimeline : CurveTimeline {
        /// <summary>
        /// Offsets from a key's time slot: the previous key's time is two back, and a key's angle
        /// is one forward.
        /// </summary>
        protected const int PREV_FRAME_TIME = -2;
        protected const int FRAME_VALUE = 1;

        internal int boneIndex;
        internal float[] frames;

        public int BoneIndex {
            get { return boneIndex; }
            set { boneIndex = value; }
        }

        public float[] Frames {
            get { return frames; }
            set { frames = value; }
        } // time, angle, ...

        public RotateTimeline (int frameCount)
            : base(frameCount) {
            frames = new float[frameCount << 1];
        }

        public void SetFrame (int frameIndex, float time, float angle) {
            frameIndex <<= 1;
            frames[frameIndex] = time;
            frames[frameIndex + 1] = angle;
        }

        override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
            float[] frames = this.frames;
            if (time < frames[0]) return; // Time is before first frame.

            Bone bone = skeleton.bones.Items[boneIndex];

            if (time >= frames[frames.Length - 2]) { // Time is after last frame.
                // The difference to setup rotation plus the last angle is wrapped; alpha 1 reaches
                // the target, and alpha 0 leaves the bone unchanged.
                float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
                while (amount > 180)
                    amount -= 360;
                while (amount < -180)
                    amount += 360;
                bone.rotation += amount * alpha;
                return;
            }

            // Interpolate between the previous frame and the current frame.
            int frameIndex = Animation.binarySearch(frames, time, 2);
            float prevFrameValue = frames[frameIndex - 1];
            float frameTime = frames[frameIndex];
            // This equals (time - prevTime)/(frameTime - prevTime). With keys at 0.5 and 1.0, time
            // 0.75 gives 1 - (-0.25)/(-0.5) = 0.5. The curve index is the earlier key's, so
            // frameIndex 4 gives curve 1.
            float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
            percent = GetCurvePercent((frameIndex >> 1) - 1,
                  percent < 0 ? 0 : (percent > 1 ? 1 : percent));

            // Keys of 170 and -170 give -340, which wraps to +20, so the interpolation passes
            // through 180.
            float amount2 = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
            while (amount2 > 180)
                amount2 -= 360;
            while (amount2 < -180)
                amount2 += 360;
            // The second wrap covers the gap between the current rotation and the interpolated
            // target.
            amount2 = bone.data.rotation + (prevFrameValue + amount2 * percent) - bone.rotation;
            while (amount2 > 180)
                amount2 -= 360;
            while (amount2 < -180)
                amount2 += 360;
            bone.rotation += amount2 * alpha;
        }
    }
}
