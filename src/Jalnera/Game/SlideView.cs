using System;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A carousel: its units sit in a row UnitSpace apart around the centre one, each showing the data
    /// of its ItemDataIndex (onUnitChange): at first the unit's own place in a loop, which wraps,
    /// and in a plain list its place from the centre, so that the centre shows the first data; a
    /// unit past the ends of a plain list hides and is told it has no data (null).
    /// A slide (what a swipe does) moves the data across the units: onBeginSlide, onSliding, then
    /// onChange with the centre unit's index, and onStop. It is refused while forbidden, and past
    /// the ends of a plain list.
    /// </summary>
    public class SlideView : MonoBehaviour
    {
        /// <summary>
        /// How far a finger moves for a swipe, as PicbookAutoPlayCom.CheckTouch counts a page swipe.
        /// </summary>
        const float SWIPE_DISTANCE = 120f;

        [SerializeField] float m_UnitSpace = 400f;
        ISlideUnit[] mItems;
        ISlideData[] mDatas;
        bool mIsLoop;
        int mCenter;
        Vector2 mTouchBegan;
        bool mHasSwiped;

        public event Action<ISlideUnit[]> onBeginSlide;
        public event Action<ISlideUnit[]> onSliding;
        public event Action<int> onChange;
        public event Action onStop;
        public event Action<ISlideUnit, ISlideData> onUnitChange;

        public float UnitSpace { get { return m_UnitSpace; } }

        public bool IsForbiddenSlide { get; set; }

        public void InitSlider(ref ISlideUnit[] items, ISlideData[] datas, bool isLoop)
        {
            mItems = items;
            mDatas = datas;
            mIsLoop = isLoop;
            mCenter = items.Length / 2;
            for (int i = 0; i < items.Length; i++)
            {
                var unit = (SlideUnit)items[i];
                unit.transform.SetParent(transform, false);
                unit.Position2D = new Vector2((i - mCenter) * m_UnitSpace, unit.Position2D.y);
                unit.ItemDataIndex = isLoop ? i : i - mCenter;
                Bind(unit);
            }
            onSliding?.Invoke(mItems);
        }

        public void Slide(int count)
        {
            int centerIndex = ((SlideUnit)mItems[mCenter]).ItemDataIndex + count;
            if (IsForbiddenSlide || count == 0 || !mIsLoop && (centerIndex < 0 || centerIndex >= mDatas.Length))
                return;
            onBeginSlide?.Invoke(mItems);
            foreach (SlideUnit unit in mItems)
            {
                unit.ItemDataIndex += count;
                Bind(unit);
            }
            onSliding?.Invoke(mItems);
            onChange?.Invoke(mCenter);
            onStop?.Invoke();
        }

        private void Bind(SlideUnit unit)
        {
            int index = mIsLoop ? ((unit.ItemDataIndex % mDatas.Length) + mDatas.Length) % mDatas.Length : unit.ItemDataIndex;
            bool isInList = index >= 0 && index < mDatas.Length;
            unit.gameObject.SetActive(isInList);
            onUnitChange?.Invoke(unit, isInList ? mDatas[index] : null);
        }

        #region Swipe
        void Update()
        {
            int count = ReadSwipe(ref mTouchBegan, ref mHasSwiped);
            if (count != 0 && mItems != null)
                Slide(count);
        }

        /// <summary>
        /// The slide a one-finger horizontal swipe asks for, read from Input.touches as
        /// PicbookAutoPlayCom.CheckTouch reads its page swipes: a finger moved more than
        /// SWIPE_DISTANCE to the left asks for the next item (1), to the right for the previous one
        /// (-1), once a touch; otherwise 0.
        /// </summary>
        internal static int ReadSwipe(ref Vector2 touchBegan, ref bool hasSwiped)
        {
            if (Input.touchCount != 1)
                return 0;
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                touchBegan = touch.position;
                hasSwiped = false;
            }
            else if (touch.phase == TouchPhase.Moved && !hasSwiped && Mathf.Abs(touch.position.x - touchBegan.x) > SWIPE_DISTANCE)
            {
                hasSwiped = true;
                return touch.position.x < touchBegan.x ? 1 : -1;
            }
            return 0;
        }
        #endregion
    }
}
