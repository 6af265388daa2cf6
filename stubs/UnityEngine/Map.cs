// Stand-in for the game engine's ScrollRect moving its content (used by the level map): the content
// follows the scroll position, so what sits in it (levels, map pieces, markers) moves with it.
namespace UnityEngine.UI
{
    public partial class ScrollRect
    {
        /// <summary>The scrolled content; its pivot is its bottom edge.</summary>
        public RectTransform content;

        /// <summary>Position 0 puts the content's bottom at the view's bottom, 1 its top at the view's top.</summary>
        void LateUpdate()
        {
            if (content == null) return;
            float view = ((RectTransform)transform).sizeDelta.y;
            float y = -view / 2f - verticalNormalizedPosition * System.Math.Max(0f, content.sizeDelta.y - view);
            content.localPosition = new Vector3(content.localPosition.x, y, content.localPosition.z);
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
        }
    }
}
