/*
 * One card in the word card slide view. UpdateContent fills the card from a CardItemData, or hides
 * the card when it receives null. InitEffectPlay slides the card between two positions, and
 * PlayGameAudio plays clips through a pooled SoundNotice. GetWordList looks up a word's English
 * name in table 23 and returns the character code of its first letter.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Game.Manager;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class WordCardItem : SlideUnit
	{
		[SerializeField]
		private int m_IntervalTime = 2;

		public string cardName;

		public Image backGround;

		public Image MaskGround;

		public Image texture;

		public Image word;

		public List<Color> m_color;

		public UIEffectComponent m_Effect;

		private FramesTimer m_framesTimer;

		private bool m_isAutoPlay;

		/// <summary>
		/// Set from the audio clip's name by UpdateContent and played by the parameterless
		/// PlayGameAudio.
		/// </summary>
		private string m_CardAudioName;

		public Image lockIcon;

		public Image newIcon;
		/// <summary>
		/// Reads and writes the transform's localScale; the table page sets it every slide frame.
		/// </summary>
		public Vector3 ItemScale
		{
			get
			{
				return transform.localScale;
			}
			set
			{
				transform.localScale = value;
			}
		}

		/// <summary>
		/// Keeps x and y but forces z to 0 and clears any rotation, along with applying the colour.
		/// </summary>
		public void SetBackGroundColor(Color color)
		{
			backGround.color = color;
			backGround.transform.position = new Vector3(backGround.transform.position.x, backGround.transform.position.y, 0f);
			backGround.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}

		/// <summary>
		/// Switches the effect to the rect-size type so that effect info can be created when none
		/// exists. It then writes the start and end points and runs the effect as a rect-position
		/// move lasting 0.33 seconds after delayTime.
		/// </summary>
		public void InitEffectPlay(Vector2 startPosition, Vector2 endPosition, float delayTime = 0f)
		{
			m_Effect.EffectCreaterType = EffectCreaterType.RectSize;
			if (m_Effect.ChoosenEffectInfo == null)
			{
				m_Effect.SetEffectInfoByCreateType();
			}
			RectEffectInfo rectEffectInfo = m_Effect.ChoosenEffectInfo as RectEffectInfo;
			rectEffectInfo.start = startPosition;
			rectEffectInfo.end = endPosition;
			m_Effect.EffectCreaterInfo.rectEffectInfo = rectEffectInfo;
			m_Effect.EffectCreaterInfo.effectType = EffectCreaterType.RectPosition;
			m_Effect.EffectCreaterInfo.InitWhenAwake();
			m_Effect.ChoosenEffectInfo.totalTime = 0.33f;
			m_Effect.ChoosenEffectInfo.delayStartTime = delayTime;
			m_Effect.StartEffect();
		}

		/// <summary>
		/// Non-null data must be a CardItemData with a texture, a word sprite and an audio clip,
		/// since each is dereferenced without a check.
		/// </summary>
		public void UpdateContent(IItemData data)
		{
			if (data == null)
			{
				gameObject.SetActive(value: false);
				return;
			}
			gameObject.SetActive(value: true);
			CardItemData cardItemData = data as CardItemData;
			texture.sprite = cardItemData.cardTexture;
			// Each image is sized to its sprite's pixel rect, and the picture is then scaled to
			// 0.8. For example, a 400×300 sprite shows at 320×240 local units.
			texture.rectTransform.sizeDelta = new Vector2(cardItemData.cardTexture.rect.width, cardItemData.cardTexture.rect.height);
			texture.rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			word.sprite = cardItemData.cardWord;
			word.rectTransform.sizeDelta = new Vector2(cardItemData.cardWord.rect.width, cardItemData.cardWord.rect.height);
			cardName = cardItemData.cardWordName;
			m_CardAudioName = cardItemData.cardWordAudio.name;
			// Background colours repeat every 6 cards, so m_color needs at least 6 entries. A
			// negative ItemDataIndex, such as -2 in non-loop mode, makes the index negative and
			// invalid.
			SetBackGroundColor(m_color[ItemDataIndex % 6]);
		}

		/// <summary>
		/// Returns 1 when the table or the en_name value is missing.
		/// </summary>
		public int GetWordList(string _wordId)
		{
			ModelConfigBase tabelModel = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions).GetTabelModel(23);
			int result = 1;
			if (tabelModel != null)
			{
				string value = null;
				tabelModel.GetValue(ref value, _wordId, "en_name");
				if (value != null)
				{
					// Example: an en_name of "apple" gives the first byte of "a", which is 97.
					result = Encoding.ASCII.GetBytes(value.Substring(0, 1))[0];
				}
			}
			return result;
		}

		/// <summary>
		/// The pooled SoundNotice is returned right after PlayAudio. The action, volume, interval
		/// and loop flag are passed through unchanged.
		/// </summary>
		public void PlayGameAudio(string _audioName, float _interval, bool isBGM, System.Action action, float _Vum = 1f, bool _isLoop = false)
		{
			SoundNotice soundNotice = Pooling<SoundNotice>.From();
			soundNotice.PlayAudio(_audioName, isBGM, action, _Vum, _interval, _isLoop);
			Pooling<SoundNotice>.To(soundNotice);
		}

		public void PlayGameAudio(string _audioName)
		{
			PlayGameAudio(_audioName, 0f, isBGM: false, null);
		}

		/// <summary>
		/// Plays the clip named by the last UpdateContent; before any update, the name is null.
		/// </summary>
		public void PlayGameAudio()
		{
			Debug.Log("#################################################");
			Debug.Log("m_CardAudioName : " + m_CardAudioName);
			PlayGameAudio(m_CardAudioName, 0f, isBGM: false, null);
		}
	}
}
