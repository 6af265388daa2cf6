/*
 * Keys one bone's scale as time, x, y triples in the frames array inherited from
 * TranslateTimeline. Keyed values multiply the bone's setup scale, and each axis moves alpha of
 * the way from its current scale to that product.
 */
using UnityEngine;

namespace Spine {
    public class ScaleTimeline : TranslateTimeline {
        public ScaleTimeline (int frameCount)
            : base(frameCount) {
        }

        override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
            float[] frames = this.frames;
            if (time < frames[0]) return; // Time is before first frame.

            Bone bone = skeleton.bones.Items[boneIndex];

            // Past the last key, that key's x and y are held.
            if (time >= frames[frames.Length - 3]) { // Time is after last frame.
                bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
                bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
                return;
            }

            // Interpolate between the previous frame and the current frame.
            int frameIndex = Animation.binarySearch(frames, time, 3);
            float prevFrameX = frames[frameIndex - 2];
            float prevFrameY = frames[frameIndex - 1];
            float frameTime = frames[frameIndex];
            // Same as RotateTimeline with a stride of 3: the previous time is three back and its x
            // and y are two and one back. frameIndex 6 gives curve 1.
            float percent = 1 - (time - frameTime) / (frames[frameIndex - 3] - frameTime);
            percent = GetCurvePercent(frameIndex / 3 - 1,
                  percent < 0 ? 0 : (percent > 1 ? 1 : percent));

            // Example: setup scaleX 2, keys 1 and 1.5, percent 0.5 and alpha 1 give 2 × 1.25 =
            // 2.5.
            bone.scaleX += (bone.data.scaleX * (prevFrameX + (frames[frameIndex + 1] - prevFrameX) * percent) - bone.scaleX) * alpha;
            bone.scaleY += (bone.data.scaleY * (prevFrameY + (frames[frameIndex + 2] - prevFrameY) * percent) - bone.scaleY) * alpha;
        }
    }
}
