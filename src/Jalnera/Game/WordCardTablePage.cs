/*
 * Pop-up page that shows one category's word cards on a slide view. OnOpen reads the owned and new
 * card names, builds m_Count card items, fills and hooks them to the slide view, and drops them in
 * with effects. While sliding, ScaleItems sizes each card by a curve and sets its mask, lock and
 * new marks, and OnChange plays the audio for owned cards. With at least 6 owned cards, the enter
 * button stores them and loads and creates the game; notice 3083 then hides these pages and enters
 * the game. OnClose clears the new marks that were seen and destroys the items.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Manager;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Jalnera.Game
{
	public class WordCardTablePage : UIPage
	{
		/// <summary>
		/// Delay passed to InstanceGame when the card game is created, limited to 1–5 in the
		/// Inspector.
		/// </summary>
		[SerializeField]
		[Range(1f, 5f)]
		private float m_CardGameCreateDelayTime;

		/// <summary>
		/// Notice ID handed to InstanceGame for the card game.
		/// </summary>
		[SerializeField]
		private int m_CardGameReadyNoticeName = 40002;

		[SerializeField]
		private SlideUnit m_Template;

		[SerializeField]
		private AnimationCurve m_Curve;

		[SerializeField]
		private SlideView m_ScrollView;

		[SerializeField]
		private bool m_IsLoop;

		[SerializeField]
		private Button m_NextCard;

		[SerializeField]
		private Button m_EnterWordCardGame;

		[SerializeField]
		private UIEffectComponent m_BackgroundEffect;

		[SerializeField]
		private UIEffectComponent m_EndBackgroundEffect;

		[SerializeField]
		private UIEffectComponent m_EnterWordcardEffect;

		[SerializeField]
		private UIEffectComponent m_EndEnterWordcardEffect;

		/// <summary>
		/// Number of card items created. The drop-in delays and the shift of 2 in non-loop mode are
		/// laid out for 5.
		/// </summary>
		[SerializeField]
		private int m_Count = 5;

		private RectTransform mRect;

		/// <summary>
		/// Holds the same items as m_SortList in creation order, and is passed by ref to
		/// InitSlider.
		/// </summary>
		private ISlideUnit[] m_Items;

		private List<WordCardItem> m_SortList;

		private List<CardItemData> m_WordcardList;

		/// <summary>
		/// Page counter that UpdateItemState wraps within the card count.
		/// </summary>
		private int m_Times = 1;

		private int m_TypeID;

		private bool m_isEntergame = false;

		/// <summary>
		/// Names of owned cards. Membership decides the lock mark, whether audio plays and whether
		/// the game can be entered.
		/// </summary>
		private List<string> _mHasCardList;

		private List<CardItemData> _mCardData4Game;

		private ProxyModulesData _modulesData;

		/// <summary>
		/// Names of cards still marked new for the "WordCard" content.
		/// </summary>
		private List<string> _mNewWordCardList;

		/// <summary>
		/// New cards that appeared in view while the page was open, passed to RemoveOldWordCardData
		/// on close. A name is added on every slide frame it is visible, so it can repeat.
		/// </summary>
		private List<string> _mCurreTypeWordCardList;

		public override UIShowMode PanelShowMode => UIShowMode.PopUp;

		protected override void Init()
		{
			base.Init();
			// Its width sets the 0..1 position scale in ScaleItems.
			mRect = m_ScrollView.transform as RectTransform;
			m_NextCard.onClick.AddListener(OnNextCard);
			m_EnterWordCardGame.onClick.AddListener(OnEnterWordCardGame);
			_modulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules);
		}

		/// <summary>
		/// arg must be a UIWordCardArg with cardInfoRes set, because both are dereferenced
		/// directly.
		/// </summary>
		protected override void OnOpen(object sender = null, IUIEventArg arg = null)
		{
			base.OnOpen(sender, arg);
			_mHasCardList = _modulesData.GetWordCardIdList();
			_mNewWordCardList = _modulesData.GetNewContentData("WordCard");
			_mCurreTypeWordCardList = new List<string>();
			m_BackgroundEffect.StartEffect();
			UIWordCardArg wordCardArg = arg as UIWordCardArg;
			m_SortList = new List<WordCardItem>();
			m_Items = new ISlideUnit[m_Count];
			// Copies the classify list, so that clearing m_WordcardList in OnClose leaves the
			// resource's list intact.
			m_WordcardList = new List<CardItemData>(wordCardArg.cardInfoRes.classifyList.ToArray());
			m_TypeID = wordCardArg.typeID;
			OnCreateCardData();
			// Registers OnEnterGameLoading for notice 3083; OnClose removes it.
			IOCExtensions.AddNotices(OnEnterGameLoading);
			m_isEntergame = false;
		}

		public void OnCreateCardData()
		{
			// Detaches this method from the background effect's completion event before building
			// the cards.
			m_BackgroundEffect.RemoveCompletionEvent(OnCreateCardData);
			m_EnterWordCardGame.gameObject.SetActive(value: false);
			int ownedCount = 0;
			_mCardData4Game = new List<CardItemData>();
			for (int i = 0; i < m_WordcardList.Count; i++)
			{
				if (_mHasCardList.Contains(m_WordcardList[i].cardWordName))
				{
					ownedCount++;
					_mCardData4Game.Add(m_WordcardList[i]);
				}
			}
			// The game button appears only when at least 6 cards of this category are owned, the
			// same threshold OnEnterWordCardGame checks.
			if (ownedCount >= 6)
			{
				m_EnterWordCardGame.gameObject.SetActive(value: true);
			}
			for (int j = 0; j < m_Count; j++)
			{
				CreateSlideUnitItem(j);
				// In loop mode slot j shows card j, wrapping round a shorter list. In non-loop mode
				// slots are shifted by 2, so with m_Count 5 slot 2 shows card 0, slots 0 and 1 stay
				// empty, slots 3 and 4 show cards 1 and 2, and past the last card stay empty.
				if (m_IsLoop)
				{
					m_SortList[j].ItemDataIndex = j;
					m_SortList[j].UpdateContent(m_WordcardList[j % m_WordcardList.Count]);
				}
				else
				{
					m_SortList[j].ItemDataIndex = j - 2;
					if (j - 2 >= 0 && j - 2 < m_WordcardList.Count)
					{
						m_SortList[j].UpdateContent(m_WordcardList[j - 2]);
					}
				}
			}
			m_ScrollView.onBeginSlide += OnBeginDrag;
			m_ScrollView.onSliding += ScaleItems;
			m_ScrollView.onChange += OnChange;
			m_ScrollView.onStop += OnStop;
			m_ScrollView.onUnitChange += UpdateState;
			// The slide view receives the items, the full data array and the loop flag. Its
			// unit-change callback, UpdateState, refills items as they wrap.
			m_ScrollView.InitSlider(ref m_Items, m_WordcardList.ToArray(), m_IsLoop);
			for (int k = 0; k < m_Count; k++)
			{
				WordCardItem wordCardItem = m_SortList[k];
				// Each card is raised 750 units and the effect slides it back down to y 0.
				wordCardItem.transform.localPosition = new Vector2(wordCardItem.transform.localPosition.x, wordCardItem.transform.localPosition.y + 750f);
				Vector2 startPosition = wordCardItem.transform.localPosition;
				Vector2 endPosition = new Vector2(startPosition.x, 0f);
				// The centre card lands first at 0.25 seconds, the outer pair at 0.35 and the
				// inner pair at 0.4.
				float delayTime = 0.25f;
				if (k == 0 || k == 4)
				{
					delayTime = 0.35f;
				}
				else if (k == 1 || k == 3)
				{
					delayTime = 0.4f;
				}
				m_SortList[k].InitEffectPlay(startPosition, endPosition, delayTime);
				wordCardItem.Visible(v: true);
			}
			m_EnterWordcardEffect.StartEffect();
		}

		private void CreateSlideUnitItem(int index)
		{
			// The template must be a WordCardItem, and index must be below m_Count. The item stays
			// hidden until the drop-in starts.
			WordCardItem wordCardItem = Object.Instantiate(m_Template) as WordCardItem;
			wordCardItem.Init();
			m_SortList.Add(wordCardItem);
			wordCardItem.name = index.ToString();
			m_Items[index] = wordCardItem;
			wordCardItem.Visible(v: false);
		}

		/// <summary>
		/// m_isEntergame blocks repeated clicks while loading; OnOpen resets it.
		/// </summary>
		private void OnEnterWordCardGame()
		{
			if (m_isEntergame)
			{
				return;
			}
			ProxyModulesData dataProxy = ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules);
			// The 6-card threshold is checked again here, independent of the button's visibility.
			if (_mCardData4Game.Count >= 6)
			{
				List<string> cards = new List<string>();
				for (int i = 0; i < _mCardData4Game.Count; i++)
				{
					cards.Add(_mCardData4Game[i].cardWordName);
				}
				// The owned card names are stored with the category type ID before the game is
				// created.
				dataProxy.SetWordCardGameInfo(m_TypeID, ref cards);
				m_isEntergame = true;
				Singletons<AllLettersData>.Instance.Init();
				KeyValueList<int, bool> games = new KeyValueList<int, bool>();
				games.Put(400002, val: true);
				NormalLoadingWidget.Loading();
				// Loading runs in sequence: the game prefab is instantiated, then the UI widget
				// bundle loads, then InstanceGame runs with GameReadyFinish as its callback.
				Singletons<GameInstanceManager>.Instance.InstanceGamePrefab(games, Vector3.zero, delegate
				{
					CreatAssetUpdate(null, "ui_game_ui_component_widget", delegate
					{
						Singletons<GameInstanceManager>.Instance.InstanceGame(m_CardGameReadyNoticeName, is_need_mask: false, m_CardGameCreateDelayTime, GameReadyFinish);
					});
				});
			}
		}

		/// <summary>
		/// A null loader is replaced by a new auto-releasing SimpleLoader.
		/// </summary>
		private void CreatAssetUpdate(SimpleLoader loader, string loadKey, Action<SimpleLoader> onLoaded = null)
		{
			if (loader == null)
			{
				loader = new SimpleLoader
				{
					IsAutoRelease = true
				};
			}
			CreateNamesForUpdate(loadKey, out var abName, out var dynamicLoadName);
			// onLoaded is attached before the bundle update is queued, so it is in place when
			// loading finishes.
			loader.OnLoaded += onLoaded;
			loader.AddABUpdate(abName, dynamicLoadName);
		}

		private void CreateNamesForUpdate(string key, out string abName, out string dynamicLoadName)
		{
			abName = Consts.GetUIABName(key, true);
			dynamicLoadName = Consts.TailWithDotAB(key);
		}

		/// <summary>
		/// Closes the loading widget and dispatches notice 3083, which reaches OnEnterGameLoading.
		/// </summary>
		private void GameReadyFinish()
		{
			NormalLoadingWidget.Loaded();
			NoticeManagerExtensions.Dispatch(3083, true);
		}

		/// <summary>
		/// Hides the main page and marks both word card pages for release. Each agent is flagged
		/// Vaild after its change, and the game is entered last.
		/// </summary>
		[RegisterNotification(3083, true, 4, false)]
		private void OnEnterGameLoading(ref INotice param)
		{
			IUIAgent mainestPageAgent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
			mainestPageAgent.IsViewVisible = false;
			mainestPageAgent.Vaild = true;
			IUIAgent homePageAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage");
			homePageAgent.WillRelease = true;
			homePageAgent.Vaild = true;
			IUIAgent tablePageAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage");
			tablePageAgent.WillRelease = true;
			tablePageAgent.Vaild = true;
			Singletons<GameInstanceManager>.Instance.EnterGame();
		}

		private void OnNextCard()
		{
		}

		/// <summary>
		/// Null data greys the item and then hides it. Otherwise ItemDataIndex is set to the card's
		/// list position before UpdateContent, because UpdateContent picks the colour from that
		/// index.
		/// </summary>
		private void UpdateState(ISlideUnit unit, ISlideData data)
		{
			if (data == null)
			{
				(unit as WordCardItem).SetBackGroundColor(Color.gray);
				(unit as WordCardItem).UpdateContent(null);
				Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
				Debug.Log("arg1 == null");
			}
			else
			{
				(unit as WordCardItem).ItemDataIndex = m_WordcardList.IndexOf(data as CardItemData);
				(unit as WordCardItem).UpdateContent(data as CardItemData);
			}
		}

		/// <summary>
		/// index counts items in creation order, not card positions. Audio plays only for owned
		/// cards.
		/// </summary>
		private void OnChange(int index)
		{
			Debug.Log("#################################################");
			Debug.Log("cardName : " + m_SortList[index].cardName);
			if (_mHasCardList.Contains(m_SortList[index].cardName))
			{
				m_SortList[index].PlayGameAudio();
			}
			else
			{
				Debug.Log("word card is locked !");
			}
		}

		private void OnBeginDrag(ISlideUnit[] items)
		{
		}

		private void OnStop()
		{
		}

		/// <summary>
		/// Wraps m_Times within the card count and refills one item. Example with 12 cards and 5
		/// items: at m_Times 1, item 2 shows card (2+5)%12 = 7. A negative move at item 0 raises
		/// m_Times to 2, so item 0 shows card 10. At 12 it resets to 0, and a positive move at item
		/// 4 that takes it to 0 or below sets it to 11.
		/// </summary>
		private void UpdateItemState(int index, bool isPositive)
		{
			if (!isPositive)
			{
				if (index == 0)
				{
					m_Times++;
					if (m_Times == m_WordcardList.Count)
					{
						m_Times = 0;
					}
				}
			}
			else if (index == 4)
			{
				m_Times--;
				if (m_Times <= 0)
				{
					m_Times = m_WordcardList.Count - 1;
				}
			}
			m_SortList[index].UpdateContent(m_WordcardList[(index + m_SortList.Count * m_Times) % m_WordcardList.Count]);
		}

		/// <summary>
		/// Runs on every slide frame and handles all items each time.
		/// </summary>
		private void ScaleItems(ISlideUnit[] items)
		{
			float width = mRect.rect.width;
			for (int i = 0; i < items.Length; i++)
			{
				WordCardItem wordCardItem = items[i] as WordCardItem;
				// positionRatio maps the card's x offset to 0..1 across the view width. Example: width 1000
				// and x -250 gives 0.25; x 0 (centre) gives 0.5.
				float positionRatio = (width / 2f + wordCardItem.Position2D.x) / width;
				// Only cards inside the view get their marks updated. A card close enough to the
				// centre is brought to the front and is unmasked only when owned; every other card
				// stays masked.
				if (positionRatio > 0f && positionRatio < 1f)
				{
					wordCardItem.ItemScale = m_Curve.Evaluate(positionRatio) * Vector3.one;
					if (Mathf.Abs(wordCardItem.Position2D.x) < m_ScrollView.UnitSpace - wordCardItem.Size.x / 2f)
					{
						wordCardItem.transform.SetAsLastSibling();
						if (_mHasCardList.Contains(wordCardItem.cardName))
						{
							wordCardItem.MaskGround.Visible(v: false);
							wordCardItem.lockIcon.gameObject.SetActive(value: false);
						}
						else
						{
							wordCardItem.MaskGround.Visible(v: true);
							wordCardItem.lockIcon.gameObject.SetActive(value: true);
						}
						if (_mNewWordCardList.Contains(wordCardItem.cardName))
						{
							wordCardItem.newIcon.gameObject.SetActive(value: true);
							_mCurreTypeWordCardList.Add(wordCardItem.cardName);
						}
						else
						{
							wordCardItem.newIcon.gameObject.SetActive(value: false);
						}
					}
					else
					{
						wordCardItem.MaskGround.Visible(v: true);
						if (_mHasCardList.Contains(wordCardItem.cardName))
						{
							wordCardItem.lockIcon.gameObject.SetActive(value: false);
						}
						else
						{
							wordCardItem.lockIcon.gameObject.SetActive(value: true);
						}
						if (_mNewWordCardList.Contains(wordCardItem.cardName))
						{
							wordCardItem.newIcon.gameObject.SetActive(value: true);
							_mCurreTypeWordCardList.Add(wordCardItem.cardName);
						}
						else
						{
							wordCardItem.newIcon.gameObject.SetActive(value: false);
						}
					}
				}
				// Replaces the scale set above with the curve value times 1.2, for every card
				// including those outside the view. Example: a curve value of 1 at the centre
				// gives a scale of 1.2.
				wordCardItem.ItemScale = m_Curve.Evaluate(positionRatio) * new Vector3(1.2f, 1.2f, 1.2f);
			}
		}

		/// <summary>
		/// Clears the new marks that were seen and plays the closing effect. It then destroys the
		/// first m_Count items and clears the lists, removes the notice handler, reopens the home
		/// card page and marks this page for release.
		/// </summary>
		protected override void OnClose(object sender = null, IUIEventArg arg = null)
		{
			_modulesData.RemoveOldWordCardData(_mCurreTypeWordCardList);
			m_EndEnterWordcardEffect.StartEffect();
			for (int i = 0; i < m_Count; i++)
			{
				Object.Destroy(m_SortList[i].transform.gameObject);
			}
			m_SortList.Clear();
			m_Items.Clean();
			m_WordcardList.Clear();
			IOCExtensions.RemoveNotices(OnEnterGameLoading);
			IUIAgent homePageAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage");
			homePageAgent.IsOpen = true;
			homePageAgent.Vaild = true;
			IUIAgent tablePageAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage");
			tablePageAgent.WillRelease = true;
			tablePageAgent.Vaild = true;
		}
	}
}
