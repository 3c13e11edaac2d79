/*
 * Drives a three-door choice scene with Spine animations and sprite fades. StartShow reveals the
 * blackboard and then the letter. GameShow and GameStart open all three doors and fade in the
 * three word pictures. ClickResult marks a door right or wrong, and a right answer or ErrorPass
 * schedules CloseAllDoors. CaHeiBan plays the eraser animation at a marker and then moves it back
 * to the position InitGameBody recorded, so InitGameBody has to run first.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class VideoGame2Type_3 : VideoGameTypeComponent, IVideoGame2Type
	{
		public SkeletonAnimation heiBanAni;

		public SkeletonAnimation caHeiBanAni;

		public GameObject caHeiBanPos;

		public SkeletonAnimation doorAni1;

		public SkeletonAnimation doorAni2;

		public SkeletonAnimation doorAni3;

		public SkeletonAnimation duiCuoAni1;

		public SkeletonAnimation duiCuoAni2;

		public SkeletonAnimation duiCuoAni3;

		public void StartShow()
		{
			// Complete fires when the non-looping "chuxian" clip ends, so the letter fades in only
			// after the blackboard has appeared.
			heiBanAni.state.SetAnimation(0, "chuxian", false).Complete += delegate
			{
				_letterPic.DOFade(1f, 0.5f);
			};
		}

		public void ShowWord(int wordIndex)
		{
			// Index 1 leaves the word and name pictures unchanged; any other index fades both to
			// transparent over 0.2 seconds.
			if (wordIndex != 1)
			{
				_wordPic.DOFade(0f, 0.2f);
				_wordNamePic.DOFade(0f, 0.2f);
			}
		}

		public void CaHeiBan(Action callBack)
		{
			// The eraser is moved to the marker before its clip starts, so the wipe plays over the
			// blackboard rather than at its resting place.
			caHeiBanAni.transform.position = caHeiBanPos.transform.position;
			caHeiBanAni.state.SetAnimation(0, "heibanca", false).Complete += delegate
			{
				// Restores the position recorded by InitGameBody and clears track 0, then calls
				// callBack, which is invoked without a null check.
				caHeiBanAni.transform.position = heiBanCaOriginPos;
				caHeiBanAni.state.SetEmptyAnimation(0, 0f);
				callBack();
			};
		}

		public void GameShow()
		{
			OpenAllDoor();
		}

		private void OpenAllDoor()
		{
			doorAni1.state.SetAnimation(0, "kaimen1", false);
			doorAni2.state.SetAnimation(0, "kaimen2", false);
			doorAni3.state.SetAnimation(0, "kaimen3", false);
			// The word pictures fade in 0.7 seconds after the door clips start, so they appear
			// while the doors are opening.
			StartCoroutine(DoSthWaitSomeTime(0.7f, delegate
			{
				_wordPic1.DOFade(1f, 0.5f);
				_wordPic2.DOFade(1f, 0.5f);
				_wordPic3.DOFade(1f, 0.5f);
			}));
		}

		public void GameStart()
		{
			OpenAllDoor();
		}

		public void ClickResult(int _id, bool isRight)
		{
			if (isRight)
			{
				// On a right answer, the two doors other than _id close and a tick plays on door
				// _id. An _id outside 1 to 3 changes no door, but CloseAllDoors still runs.
				switch (_id)
				{
				case 1:
					doorAni2.state.SetAnimation(0, "guanmen2", false);
					doorAni3.state.SetAnimation(0, "guanmen3", false);
					duiCuoAni1.state.SetAnimation(0, "dui", false);
					break;
				case 2:
					doorAni1.state.SetAnimation(0, "guanmen1", false);
					doorAni3.state.SetAnimation(0, "guanmen3", false);
					duiCuoAni2.state.SetAnimation(0, "dui", false);
					break;
				case 3:
					doorAni2.state.SetAnimation(0, "guanmen2", false);
					doorAni1.state.SetAnimation(0, "guanmen1", false);
					duiCuoAni3.state.SetAnimation(0, "dui", false);
					break;
				}
				StartCoroutine(CloseAllDoors());
				return;
			}
			// A wrong answer only plays the cross on the chosen door; all doors stay open.
			switch (_id)
			{
			case 1:
				duiCuoAni1.state.SetAnimation(0, "cuowu", false);
				break;
			case 2:
				duiCuoAni2.state.SetAnimation(0, "cuowu", false);
				break;
			case 3:
				duiCuoAni3.state.SetAnimation(0, "cuowu", false);
				break;
			}
		}

		/// <summary>
		/// Closes every door still open after the same one-second wait that a right answer uses.
		/// </summary>
		public void ErrorPass()
		{
			StartCoroutine(CloseAllDoors());
		}

		private IEnumerator CloseAllDoors()
		{
			yield return new WaitForSeconds(1f);
			// Only a door whose track 0 still holds its opening clip is closed. Doors already
			// closed by ClickResult are not replayed.
			if (doorAni1.state.GetCurrent(0).animation.name.Equals("kaimen1"))
			{
				doorAni1.state.SetAnimation(0, "guanmen1", false);
			}
			if (doorAni2.state.GetCurrent(0).animation.name.Equals("kaimen2"))
			{
				doorAni2.state.SetAnimation(0, "guanmen2", false);
			}
			if (doorAni3.state.GetCurrent(0).animation.name.Equals("kaimen3"))
			{
				doorAni3.state.SetAnimation(0, "guanmen3", false);
			}
			// All three right/wrong markers return to "stand" whatever the door states were.
			duiCuoAni1.state.SetAnimation(0, "stand", false);
			duiCuoAni2.state.SetAnimation(0, "stand", false);
			duiCuoAni3.state.SetAnimation(0, "stand", false);
		}

		public void GameMove()
		{
		}
	}
}
