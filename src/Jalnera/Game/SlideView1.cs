using System;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A list that shows its data through a few reused units: the units sit under it, each bound to
    /// one data item from the first shown on (onUnitChange tells which); a unit without data hides.
    /// A slide (what a swipe does) moves the shown items, unless sliding is forbidden.
    /// </summary>
    public class SlideView1 : MonoBehaviour
    {
        ISlideUnit[] mUnits;
        ISlideData[] mDatas;
        int mFirstIndex;
        Vector2 mTouchBegan;
        bool mHasSwiped;

        public event Action<ISlideUnit, ISlideData> onUnitChange;

        public bool IsForbiddenSlide { get; set; }

        public void InitSlider(ref ISlideUnit[] units, ISlideData[] datas)
        {
            mUnits = units;
            mDatas = datas;
            mFirstIndex = 0;
            foreach (var unit in mUnits)
                unit?.transform.SetParent(transform, false);
            Bind();
        }

        /// <summary>
        /// Moves the shown items by count, within the data; refused while sliding is forbidden.
        /// </summary>
        public void Slide(int count)
        {
            if (IsForbiddenSlide || mUnits == null)
                return;
            mFirstIndex = Math.Max(0, Math.Min(mFirstIndex + count, mDatas.Length - mUnits.Length));
            Bind();
        }

        void Update()
        {
            int count = SlideView.ReadSwipe(ref mTouchBegan, ref mHasSwiped);
            if (count != 0)
                Slide(count);
        }

        private void Bind()
        {
            for (int i = 0; i < mUnits.Length; i++)
            {
                if (mUnits[i] == null)
                    continue;
                ISlideData data = mFirstIndex + i < mDatas.Length ? mDatas[mFirstIndex + i] : null;
                mUnits[i].gameObject.SetActive(data != null);
                if (data != null)
                    onUnitChange?.Invoke(mUnits[i], data);
            }
        }
    }
}
