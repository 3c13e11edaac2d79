/*
 * Serializable data for one word card: an ID, its picture and word sprites, the spoken audio clip
 * and two name strings.
 */
using System;
using Game.Manager;
using Jalnera.Applications.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	[Serializable]
	public class CardItemData : IItemData, ISlideData
	{
		public int ID;

		public string cardWordName;

		public Sprite cardTexture;

		public Sprite cardWord;

		public AudioClip cardWordAudio;

		public string word;
	}
}
