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
	/// <summary>
	/// Pop-up page that shows a type's word cards in a carousel of m_Count slots. It marks locked
	/// and new cards and can start the card game.
	/// </summary>
	public class WordCardTablePage : UIPage
	{
		[SerializeField]
		[Range(1f, 5f)]
		private float m_CardGameCreateDelayTime;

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
		/// The entry animation below gives slots 0 to 4 their own delays, and non-loop mode offsets
		/// data by 2 around a centre slot, so the layout assumes 5.
		/// </summary>
		[SerializeField]
		private int m_Count = 5;

		private RectTransform mRect;

		private ISlideUnit[] m_Items;

		private List<WordCardItem> m_SortList;

		private List<CardItemData> m_WordcardList;

		private int m_Times = 1;

		private int m_TypeID;

		private bool m_isEntergame = false;

		private List<string> _mHasCardList;

		private List<CardItemData> _mCardData4Game;

		private ProxyModulesData _modulesData;

		/// <summary>
		/// Names flagged as new by the data proxy.
		/// </summary>
		private List<string> _mNewWordCardList;

		/// <summary>
		/// New-card names the player has actually seen at the centre or on screen. OnClose hands
		/// them to RemoveOldWordCardData. The same name can be added many times while sliding.
		/// </summary>
		private List<string> _mCurreTypeWordCardList;

		public override UIShowMode PanelShowMode => UIShowMode.PopUp;

		protected override void Init()
		{
			base.Init();
			mRect = ((Component)m_ScrollView).transform as RectTransform;
			m_NextCard.onClick.AddListener(OnNextCard);
			m_EnterWordCardGame.onClick.AddListener(OnEnterWordCardGame);
			_modulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(207);
		}

		protected override void OnOpen(object sender = null, IUIEventArg arg = null)
		{
			base.OnOpen(sender, arg);
			_mHasCardList = _modulesData.GetWordCardIdList();
			_mNewWordCardList = _modulesData.GetNewContentData("WordCard");
			_mCurreTypeWordCardList = new List<string>();
			m_BackgroundEffect.StartEffect();
			// arg must be a UIWordCardArg with cardInfoRes set; otherwise the next lines throw.
			UIWordCardArg uIWordCardArg = arg as UIWordCardArg;
			m_SortList = new List<WordCardItem>();
			m_Items = new ISlideUnit[m_Count];
			m_WordcardList = new List<CardItemData>(uIWordCardArg.cardInfoRes.classifyList.ToArray());
			m_TypeID = uIWordCardArg.typeID;
			OnCreateCardData();
			IOCExtensions.AddNotices(OnEnterGameLoading);
			m_isEntergame = false;
		}

		public void OnCreateCardData()
		{
			m_BackgroundEffect.RemoveCompletionEvent(OnCreateCardData);
			((Component)m_EnterWordCardGame).gameObject.SetActive(value: false);
			// Counts cards in this type that the player owns. Only owned cards go into the game
			// deck.
			int num = 0;
			_mCardData4Game = new List<CardItemData>();
			for (int i = 0; i < m_WordcardList.Count; i++)
			{
				if (_mHasCardList.Contains(m_WordcardList[i].cardWordName))
				{
					num++;
					_mCardData4Game.Add(m_WordcardList[i]);
				}
			}
			// The card game needs at least six owned cards, which OnEnterWordCardGame checks
			// again.
			if (num >= 6)
			{
				((Component)m_EnterWordCardGame).gameObject.SetActive(value: true);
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
			SlideView scrollView = m_ScrollView;
			ISlideData[] wordCardList = m_WordcardList.ToArray();
			scrollView.InitSlider(ref m_Items, wordCardList, m_IsLoop);
			for (int k = 0; k < m_Count; k++)
			{
				WordCardItem wordCardItem = m_SortList[k];
				((Component)wordCardItem).transform.localPosition = new Vector2(((Component)wordCardItem).transform.localPosition.x, ((Component)wordCardItem).transform.localPosition.y + 750f);
				Vector2 vector = ((Component)wordCardItem).transform.localPosition;
				Vector2 vector2 = new Vector2(vector.x, 0f);
				float delayTime = 0.25f;
				// Edge slots 0 and 4 wait 0.35 s, slots 1 and 3 wait 0.4 s, and the centre slot 2
				// waits 0.25 s.
				if (k == 0 || k == 4)
				{
					delayTime = 0.35f;
				}
				else if (k == 1 || k == 3)
				{
					delayTime = 0.4f;
				}
				m_SortList[k].InitEffectPlay(vector, vector2, delayTime);
				wordCardItem.Visible(v: true);
			}
			m_EnterWordcardEffect.StartEffect();
		}

		private void CreateSlideUnitItem(int index)
		{
			WordCardItem wordCardItem = Object.Instantiate((Object)m_Template) as WordCardItem;
			wordCardItem.Init();
			m_SortList.Add(wordCardItem);
			((Object)wordCardItem).name = index.ToString();
			m_Items[index] = wordCardItem;
			wordCardItem.Visible(v: false);
		}

		private void OnEnterWordCardGame()
		{
			// The flag blocks repeated taps from loading the game twice. OnOpen resets it.
			if (m_isEntergame)
			{
				return;
			}
			ProxyModulesData dataProxy = ApplicationExtensions.GetDataProxy<ProxyModulesData>(207);
			if (_mCardData4Game.Count >= 6)
			{
				List<string> list = new List<string>();
				for (int i = 0; i < _mCardData4Game.Count; i++)
				{
					list.Add(_mCardData4Game[i].cardWordName);
				}
				dataProxy.SetWordCardGameInfo(m_TypeID, ref list);
				m_isEntergame = true;
				Singletons<AllLettersData>.Instance.Init();
				KeyValueList<int, bool> keyValueList = new KeyValueList<int, bool>();
				keyValueList.Put(400002, val: true);
				NormalLoadingWidget.Loading();
				// Order matters: the game prefab is created first, then the UI widget bundle is
				// loaded, then the game is instanced. GameReadyFinish runs last.
				Singletons<GameInstanceManager>.Instance.InstanceGamePrefab(keyValueList, Vector3.zero, delegate
				{
					CreatAssetUpdate(null, "ui_game_ui_component_widget", delegate
					{
						Singletons<GameInstanceManager>.Instance.InstanceGame(m_CardGameReadyNoticeName, is_need_mask: false, m_CardGameCreateDelayTime, GameReadyFinish);
					});
				});
			}
		}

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
			// Combine appends onLoaded, so a reused loader keeps its earlier callbacks as well.
			loader.OnLoaded = (Action<SimpleLoader>)Delegate.Combine(loader.OnLoaded, onLoaded);
			loader.AddABUpdate(abName, dynamicLoadName);
		}

		private void CreateNamesForUpdate(string key, out string abName, out string dynamicLoadName)
		{
			abName = Consts.GetUIABName(key, true);
			dynamicLoadName = Consts.TailWithDotAB(key);
		}

		private void GameReadyFinish()
		{
			NormalLoadingWidget.Loaded();
			// Dispatches notice 3083, which OnEnterGameLoading is registered for. That handler
			// hides the main page, releases both card pages and enters the game.
			NoticeManagerExtensions.Dispatch(3083, true);
		}

		[RegisterNotification(3083, true, 4, false)]
		private void OnEnterGameLoading(ref INotice param)
		{
			IUIAgent uIAgent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
			uIAgent.IsViewVisible = false;
			uIAgent.Vaild = true;
			IUIAgent uIAgent2 = FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage");
			uIAgent2.WillRelease = true;
			uIAgent2.Vaild = true;
			IUIAgent uIAgent3 = FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage");
			uIAgent3.WillRelease = true;
			uIAgent3.Vaild = true;
			Singletons<GameInstanceManager>.Instance.EnterGame();
		}

		private void OnNextCard()
		{
		}

		private void UpdateState(ISlideUnit arg0, ISlideData arg1)
		{
			if (arg1 == null)
			{
				(arg0 as WordCardItem).SetBackGroundColor(Color.gray);
				(arg0 as WordCardItem).UpdateContent(null);
				Debug.Log((object)"@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
				Debug.Log((object)"arg1 == null");
			}
			else
			{
				(arg0 as WordCardItem).ItemDataIndex = m_WordcardList.IndexOf(arg1 as CardItemData);
				(arg0 as WordCardItem).UpdateContent(arg1 as CardItemData);
			}
		}

		/// <summary>
		/// index is a slot index into m_SortList, not a card index. Audio plays only for owned
		/// cards.
		/// </summary>
		private void OnChange(int index)
		{
			Debug.Log((object)"#################################################");
			Debug.Log((object)("cardName : " + m_SortList[index].cardName));
			if (_mHasCardList.Contains(m_SortList[index].cardName))
			{
				m_SortList[index].PlayGameAudio();
			}
			else
			{
				Debug.Log((object)"word card is locked !");
			}
		}

		private void OnBeginDrag(ISlideUnit[] items)
		{
		}

		private void OnStop()
		{
		}

		/// <summary>
		/// m_Times counts full turns of the 5 slots through the list. Example: 5 slots, 12 cards,
		/// index 2, m_Times 3 gives card (2 + 15) % 12 = 5.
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

		private void ScaleItems(ISlideUnit[] items)
		{
			float width = mRect.rect.width;
			for (int i = 0; i < items.Length; i++)
			{
				WordCardItem wordCardItem = items[i] as WordCardItem;
				// num maps the card's x offset to 0..1 across the view width. Example: width 1000
				// and x -250 gives 0.25; x 0 (centre) gives 0.5.
				float num = (width / 2f + (float)wordCardItem.Position2D.x) / width;
				if (num > 0f && num < 1f)
				{
					wordCardItem.ItemScale = m_Curve.Evaluate(num) * Vector3.one;
					// Cards near the centre are brought to the front. Owned cards there show no
					// mask; owned cards elsewhere stay masked.
					if (Mathf.Abs(wordCardItem.Position2D.x) < m_ScrollView.UnitSpace - wordCardItem.Size.x / 2f)
					{
						((Component)wordCardItem).transform.SetAsLastSibling();
						if (_mHasCardList.Contains(wordCardItem.cardName))
						{
							((MonoBehaviour)wordCardItem.MaskGround).Visible(v: false);
							((Component)wordCardItem.lockIcon).gameObject.SetActive(value: false);
						}
						else
						{
							((MonoBehaviour)wordCardItem.MaskGround).Visible(v: true);
							((Component)wordCardItem.lockIcon).gameObject.SetActive(value: true);
						}
						if (_mNewWordCardList.Contains(wordCardItem.cardName))
						{
							((Component)wordCardItem.newIcon).gameObject.SetActive(value: true);
							_mCurreTypeWordCardList.Add(wordCardItem.cardName);
						}
						else
						{
							((Component)wordCardItem.newIcon).gameObject.SetActive(value: false);
						}
					}
					else
					{
						((MonoBehaviour)wordCardItem.MaskGround).Visible(v: true);
						if (_mHasCardList.Contains(wordCardItem.cardName))
						{
							((Component)wordCardItem.lockIcon).gameObject.SetActive(value: false);
						}
						else
						{
							((Component)wordCardItem.lockIcon).gameObject.SetActive(value: true);
						}
						if (_mNewWordCardList.Contains(wordCardItem.cardName))
						{
							((Component)wordCardItem.newIcon).gameObject.SetActive(value: true);
							_mCurreTypeWordCardList.Add(wordCardItem.cardName);
						}
						else
						{
							((Component)wordCardItem.newIcon).gameObject.SetActive(value: false);
						}
					}
				}
				// This runs for every card, even outside the 0..1 range, and overrides the scale
				// set above with 1.2 times the curve value.
				wordCardItem.ItemScale = m_Curve.Evaluate(num) * new Vector3(1.2f, 1.2f, 1.2f);
			}
		}

		protected override void OnClose(object sender = null, IUIEventArg arg = null)
		{
			// Clears the "new" flag only for cards that were shown while the page was open.
			_modulesData.RemoveOldWordCardData(_mCurreTypeWordCardList);
			m_EndEnterWordcardEffect.StartEffect();
			for (int i = 0; i < m_Count; i++)
			{
				// Destroys the m_Count instantiated slots. Those slots are created again on the
				// next OnOpen.
				Object.Destroy((Object)((Component)((Component)m_SortList[i]).transform).gameObject);
			}
			m_SortList.Clear();
			m_Items.Clean();
			m_WordcardList.Clear();
			IOCExtensions.RemoveNotices(OnEnterGameLoading);
			IUIAgent uIAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage");
			uIAgent.IsOpen = true;
			uIAgent.Vaild = true;
			IUIAgent uIAgent2 = FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage");
			uIAgent2.WillRelease = true;
			uIAgent2.Vaild = true;
		}
	}
}
