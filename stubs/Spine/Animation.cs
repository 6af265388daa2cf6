// Stands in for the Spine runtime: the frame search and the timeline bases that src/Spine builds on.
using System;

namespace Spine {
    public class Animation {
        /// <summary>
        /// Returns the index in values of the first frame whose time is after target, frames being
        /// step floats long with the time first (values.Length when no frame is after target).
        /// </summary>
        public static int binarySearch (float[] values, float target, int step) {
            int low = 0, high = values.Length / step;
            while (low < high) {
                int mid = (low + high) >> 1;
                if (values[mid * step] > target)
                    high = mid;
                else
                    low = mid + 1;
            }
            return low * step;
        }
    }

    public abstract class CurveTimeline {
        public CurveTimeline (int frameCount) {
            if (frameCount <= 0) throw new ArgumentOutOfRangeException("frameCount", "A timeline needs at least one frame.");
        }

        /// <summary>
        /// Eases percent (0 to 1) between frame frameIndex and the next one. Nothing in the game
        /// sets a curve, so every frame is linear and percent is returned as it is.
        /// </summary>
        public float GetCurvePercent (int frameIndex, float percent) {
            return percent;
        }

        public abstract void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
    }

    /// <summary>
    /// Frames hold triples of time, x and y; the keyed offsets are added to the bone's setup position.
    /// </summary>
    public class TranslateTimeline : CurveTimeline {
        public int boneIndex;
        public float[] frames;

        public TranslateTimeline (int frameCount)
            : base(frameCount) {
            frames = new float[frameCount * 3];
        }

        override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
            float[] frames = this.frames;
            if (time < frames[0]) return; // Time is before first frame.

            Bone bone = skeleton.bones.Items[boneIndex];
            float x, y;
            if (time >= frames[frames.Length - 3]) { // Time is after last frame.
                x = frames[frames.Length - 2];
                y = frames[frames.Length - 1];
            } else {
                int frameIndex = Animation.binarySearch(frames, time, 3);
                float prevTime = frames[frameIndex - 3];
                float percent = GetCurvePercent(frameIndex / 3 - 1, (time - prevTime) / (frames[frameIndex] - prevTime));
                x = frames[frameIndex - 2] + (frames[frameIndex + 1] - frames[frameIndex - 2]) * percent;
                y = frames[frameIndex - 1] + (frames[frameIndex + 2] - frames[frameIndex - 1]) * percent;
            }
            bone.x += (bone.data.x + x - bone.x) * alpha;
            bone.y += (bone.data.y + y - bone.y) * alpha;
        }
    }

    public class Event {
    }
}
