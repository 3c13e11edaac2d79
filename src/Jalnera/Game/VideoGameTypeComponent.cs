/*
 * Base MonoBehaviour for the video game scene types. It exposes the entries of its serialized
 * resource list as shortcut properties and records the eraser's starting position in InitGameBody.
 * It also offers a coroutine that runs an action after a delay; subclasses start it with
 * StartCoroutine.
 */
using System;
using System.Collections;
using Game.Components.TenonGameFacade.VideoGame2;
using UnityEngine;

namespace Jalnera.Game
{
	public class VideoGameTypeComponent : MonoBehaviour
	{
		[SerializeField]
		protected VideoGame2ResList m_VideoGame2ResList;

		public Transform heiBanCaTF;

		/// <summary>
		/// Holds a value only after InitGameBody has run; until then it is the zero vector.
		/// </summary>
		protected Vector3 heiBanCaOriginPos;

		public VideoGame2ResList videoGame2ResList
		{
			get
			{
				return m_VideoGame2ResList;
			}
			set
			{
				m_VideoGame2ResList = value;
			}
		}

		/// <summary>
		/// This is the component's own GameObject, not the mainBody entry of the resource list.
		/// </summary>
		public GameObject _mainBody => gameObject;

		public GameObject sceneBg => m_VideoGame2ResList.sceneBg;

		public SpriteRenderer _letterPic => m_VideoGame2ResList.letterPic;

		public SpriteRenderer _wordPic => m_VideoGame2ResList.wordPic;

		public SpriteRenderer _wordNamePic => m_VideoGame2ResList.wordNamePic;

		public SpriteRenderer _wordPic1 => m_VideoGame2ResList.wordPic1;

		public SpriteRenderer _wordPic2 => m_VideoGame2ResList.wordPic2;

		public SpriteRenderer _wordPic3 => m_VideoGame2ResList.wordPic3;

		public VideoGame2ResPhase resPhase { get; set; }

		/// <summary>
		/// Records the eraser origin that CaHeiBan later restores, then activates the background
		/// and the main body.
		/// </summary>
		public void InitGameBody()
		{
			heiBanCaOriginPos = heiBanCaTF.position;
			sceneBg.SetActive(true);
			_mainBody.SetActive(true);
		}

		/// <summary>
		/// Waits the given number of seconds in Unity's scaled time, then calls func once. It does
		/// nothing unless started with StartCoroutine.
		/// </summary>
		protected IEnumerator DoSthWaitSomeTime(float time, Action func)
		{
			yield return new WaitForSeconds(time);
			func();
		}
	}
}
