/*
 * Toggles an auto-play timer that calls SelectNextCell at a fixed interval, and lets the interval
 * be changed while it runs. It also stores a callback for selection changes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Manager;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class WordCardScrollView : MonoBehaviour
	{
		[SerializeField]
		private int m_IntervalTime = 5;

		private FramesTimer m_framesTimer;

		/// <summary>
		/// Registered through OnSelectedIndexChanged; each registration replaces the previous one.
		/// </summary>
		private Action<int> onSelectedIndexChanged;

		private bool isAutoPlay;

		private void Awake()
		{
			isAutoPlay = false;
		}

		public void UpdateData(List<CardItemData> data)
		{
		}

		public void UpdateSelection(int index)
		{
		}

		public void OnSelectedIndexChanged(Action<int> onSelectedIndexChanged)
		{
			this.onSelectedIndexChanged = onSelectedIndexChanged;
		}

		public void SelectNextCell()
		{
		}

		public void SelectPrevCell()
		{
		}

		/// <summary>
		/// With no argument, auto-play flips between on and off. Any argument forces it off.
		/// Example: when it is off, OnAutoPlay() starts a new timer, and OnAutoPlay(0) turns it off
		/// and stops the current timer.
		/// </summary>
		public void OnAutoPlay(int? isautoPlay = default(int?))
		{
			isAutoPlay = !isautoPlay.HasValue && !isAutoPlay;
			if (isAutoPlay)
			{
				OnAutoplayProcess();
			}
			else if (m_framesTimer != null)
			{
				m_framesTimer.Stop();
			}
		}

		/// <summary>
		/// Has no effect until auto-play has created a timer; after that it sets the interval to 4.
		/// </summary>
		public void OnChangeSpeed()
		{
			if (m_framesTimer != null)
			{
				m_IntervalTime = 4;
				m_framesTimer.SetTime(m_IntervalTime);
			}
		}

		private void HandleItemSelected(int selectedItemIndex)
		{
		}

		private void OnPressedCell(WordCardItem cell)
		{
		}

		/// <summary>
		/// Each start resets the interval to 2 and creates a new FramesTimer, which replaces the
		/// reference to any earlier timer.
		/// </summary>
		private void OnAutoplayProcess()
		{
			m_IntervalTime = 2;
			m_framesTimer = new FramesTimer(m_IntervalTime);
			m_framesTimer.Start(SelectNextCell);
		}
	}
}
