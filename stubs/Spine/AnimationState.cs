// Stands in for the Spine runtime: plays named animations on tracks, one current and a queue each.
using System;
using System.Collections.Generic;

namespace Spine {
    public delegate void StartEndDelegate (AnimationState state, int trackIndex);

    /// <summary>One animation set or queued on a track.</summary>
    public class TrackEntry {
        internal string name;
        internal bool loop;
        internal float delay, duration, time;
        internal TrackEntry next;

        /// <summary>The animation's name.</summary>
        public override string ToString () {
            return name;
        }
    }

    public class AnimationState {
        readonly Func<string, float> durationOf;
        readonly Action<string> started;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>Raised with the track's index when its current animation ends or is replaced.</summary>
        public event StartEndDelegate End;

        /// <param name="durationOf">Gives an animation's length in seconds from its name.</param>
        /// <param name="started">Told each animation's name as it starts on a track.</param>
        public AnimationState (Func<string, float> durationOf, Action<string> started) {
            this.durationOf = durationOf;
            this.started = started;
        }

        /// <summary>Plays the animation now, dropping the track's queue.</summary>
        public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
            TrackEntry entry = NewEntry(animationName, loop, 0);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the track's last one: delay seconds after that one starts, or
        /// when it ends if delay &lt;= 0 (a looping one never ends, so then this never starts).
        /// On an empty track it plays now.
        /// </summary>
        public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay) {
            TrackEntry entry = NewEntry(animationName, loop, delay);
            TrackEntry last = trackIndex < tracks.Count ? tracks[trackIndex] : null;
            if (last == null) {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
                last = last.next;
            last.next = entry;
            return entry;
        }

        /// <summary>The track's current entry, or null when nothing plays on it.</summary>
        public TrackEntry GetCurrent (int trackIndex) {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>Advances every track by delta seconds, moving on to queued animations as they become due.</summary>
        public void Update (float delta) {
            for (int i = 0; i < tracks.Count; i++) {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                current.time += delta;
                // A long delta may pass over several short entries.
                while (current != null && current.time >= EndTime(current)) {
                    TrackEntry next = current.next;
                    if (next != null) next.time = current.time - EndTime(current);
                    SetCurrent(i, next);
                    current = tracks[i];
                }
            }
        }

        TrackEntry NewEntry (string animationName, bool loop, float delay) {
            TrackEntry entry = new TrackEntry();
            entry.name = animationName;
            entry.loop = loop;
            entry.delay = delay;
            entry.duration = durationOf(animationName);
            return entry;
        }

        /// <summary>The entry's time at which it gives way to the next one or ends.</summary>
        static float EndTime (TrackEntry entry) {
            if (entry.next != null && entry.next.delay > 0) return entry.next.delay;
            return entry.loop ? float.PositiveInfinity : entry.duration;
        }

        void SetCurrent (int trackIndex, TrackEntry entry) {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            TrackEntry old = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (old != null && End != null) End(this, trackIndex);
            if (entry != null) started(entry.name);
        }
    }
}
