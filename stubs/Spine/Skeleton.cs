// Stands in for the Spine runtime: the skeleton and bones that the timelines pose.
namespace Spine {
    public class Skeleton {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
    }

    /// <summary>A bone's current pose; data holds its setup pose.</summary>
    public class Bone {
        public BoneData data;
        public float x, y, rotation, scaleX = 1, scaleY = 1;
    }

    /// <summary>A bone's setup pose.</summary>
    public class BoneData {
        public float x, y, rotation, scaleX = 1, scaleY = 1;
    }

    /// <summary>A growable list whose backing array is open to readers.</summary>
    public class ExposedList<T> {
        public T[] Items = new T[4];
        public int Count;

        public void Add (T item) {
            if (Count == Items.Length) System.Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }
    }
}
