/*
 * Holds a selected index that starts at -1. A changed value is stored and passed to
 * OnSelectedIndexChanged, and a repeated value is ignored.
 */
using System;

namespace TableView {
	public class TableScrollViewContext {
		public Action<int> OnSelectedIndexChanged;

		public int SelectedIndex {
			get { return mSelectedIndex; }
			set {
				if (value == mSelectedIndex) return;
				mSelectedIndex = value;
				OnSelectedIndexChanged?.Invoke(mSelectedIndex);
			}
		}

		int mSelectedIndex = -1;
	}
}
