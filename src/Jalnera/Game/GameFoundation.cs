/*
 * Runs one game prefab from start to finish. Start calls Init, which reads the config, derives the
 * game type and registers for the config's ready notice. When that notice arrives, OnPrefabReady
 * links the phases into a chain and subscribes to the mission-finish, open-load and quick-pass
 * notices. StartGame then fills the word lists from the simulated set, the word-card data or the
 * mission proxy, starts audio and invokes m_OnReady, which begins the first phase. While the game
 * runs, Update counts idle time toward a timeout page. A quick pass or success rates the play in
 * stars and score, sends the played data and shows the settlement; OnDestroy unregisters
 * everything and clears shared state.
 */
#define G_LOG

using System;
using System.Collections.Generic;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Commons;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Unity;
using Jalnera.Timeline;
using Jalnera.Framework.Cores;
using LitJson;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
namespace Jalnera.Game
{
    /// <summary>
    /// The explicit IGamePrefab.gameObject member at the end of the class just returns Unity's own
    /// gameObject.
    /// </summary>
    public class GameFoundation : MonoBehaviour,IGamePrefab,INoticeSender
    {
        /// <summary>
        /// Carries the ready notice to its listeners. AddReadyEvent adds the first phase's
        /// PhaseBegin to it, so invoking it starts the phase chain.
        /// </summary>
        [Serializable]
        public class ReadyEvent : UnityEvent<INotice>
        {

        }

        /// <summary>
        /// Raised by HandleFuncBlockAction with the calling block, an action name and its
        /// parameters.
        /// </summary>
        [Serializable]
        public class GameControlEvent : UnityEvent<IPlayableFuncBlock, string, ValueObject[]>
        {

        }

        public int groupGameId = -1;
        //配置
        public bool testing = false;
        public bool isLoadGroupAssets = false;//游戏资源是不是合并在一个资源中
        /// <summary>
        /// When true, GetPlayWord takes its words from the modules proxy's word cards, and
        /// StartGame opens the game controls with LeaveWordCardGame as their back action.
        /// </summary>
        public bool isWordCardGame = false;
        /// <summary>
        /// Letter names of the current round, in the order they were added; CheckSingleWordGameData
        /// treats the first entry as the played word.
        /// </summary>
        public List<string> curWords;
        public List<WordData> wordList;
        public List<SubjectData> subList;
        /// <summary>
        /// Maps mission word ids to names. curPlayWordTrueIdList holds the same names under their
        /// true ids, except on the mastered-sorting path, where both lists are keyed by letter id.
        /// </summary>
        public KeyValueList<int, string> curPlayWordList;
        public KeyValueList<int, string> curPlayWordTrueIdList;
        /// <summary>
        /// This class only creates or empties this list in InitWordList and never fills it.
        /// </summary>
        public KeyValueList<int, string> curReviewWordIdList;
        /// <summary>
        /// Either replaced by the proxy's current group words or by the simulated group. It is the
        /// pool CheckSingleWordGameData draws extra words from.
        /// </summary>
        public KeyValueList<int, string> curWordGroupID;
        /// <summary>
        /// Many methods check this for null because OnDestroy sets it to null, and notices can
        /// still arrive afterwards.
        /// </summary>
        [SerializeField]
        private GameConfig m_Data = null;

        //玩法阶段
        [SerializeField]
        private List<GamePhase> m_PhaseList = null;
        /// <summary>
        /// NonSerialized, so only code adds listeners; OnDestroy removes them and drops the event.
        /// </summary>
        [NonSerialized]
        public GameControlEvent onExternalAction = new GameControlEvent();

        /// <summary>
        /// Invoked once by each StartGame, with the ready notice as its argument.
        /// </summary>
        [SerializeField]
        private ReadyEvent m_OnReady = new ReadyEvent();

        /// <summary>
        /// Init adds PlaySuccessAnim to this, so a quick-pass notice ends the game through the
        /// normal success settlement.
        /// </summary>
        [SerializeField]
        private UnityEvent m_OnQuickPassGame = new UnityEvent();

        /// <summary>
        /// Invoked only through OnQuickPassSection.
        /// </summary>
        [SerializeField]
        private UnityEvent m_OnQuickPassSection = new UnityEvent();

        /// <summary>
        /// Starts true and is set to false in OnDestroy.
        /// </summary>
        public bool IsCheckMistake { get; set; } = true;


        /// <summary>
        /// Broadcasts the guide-close notice with a false value.
        /// </summary>
        public void CloseGuide()
        {
            NoticeManagerExtensions.Dispatch(NoticeName.GuideObjectClose, false);
        }

        //内部状态
        private bool mIsDisposed = false;                                            //是否已经析构过
        /// <summary>
        /// While true, OnCheckOpenLoad ignores load requests.
        /// </summary>
        private bool mIsStartLoadNewMap = false;                               //是否已经开始加载新场景
        /// <summary>
        /// Written by EndTimer through CommitGameUsedTime, then reported by UsedTime and
        /// PlayedDataParam.
        /// </summary>
        private float mUsedTime;

        /// <summary>
        /// Stays empty until TimeStartStamp is called.
        /// </summary>
        private string mTimeStartStamp = string.Empty;

        /// <summary>
        /// Pooled timer notice. It is taken lazily by CheckTimeNoticeNotEmpty and returned either
        /// in CommitGameUsedTime or in OnDestroy.
        /// </summary>
        private GameTimeNotice mGameTimeNotice;
        /// <summary>
        /// Cached mission proxy, fetched again where it is still null (GetPlayWord, StartGame,
        /// GetPlayerStar).
        /// </summary>
        ProxyEnMissions mProxyEnMissions;
        private AssetBundlesManager mAssetBundlesManager = null;                    //ab包管理器

        /// <summary>
        /// Seconds without a click before CheckScreenSaver opens the timeout page.
        /// </summary>
        private float mFinishScreenSaverTime = 30;
        /// <summary>
        /// Enables idle counting. CheckInputTimeOut and ReCheckTime set it; a timeout and
        /// ResetTimeOut clear it.
        /// </summary>
        private bool mIsScreenSaverStart = false;
        /// <summary>
        /// True while the timeout page is open; while it is set, clicks no longer reset the idle
        /// counter.
        /// </summary>
        private bool mIsScreenSaverUIShow = false;
        /// <summary>
        /// Idle seconds gathered frame by frame in CheckScreenSaver.
        /// </summary>
        private float mStartScreenSaverTime;

        /// <summary>
        /// Filled with the current statistics every time PlayedDataParam is read.
        /// </summary>
        private GamePlayedDataParam mPlayedDataParam;


        /// <summary>
        /// Created on the first OpenGameUI call and reused after that; LeaveWordCardGame marks it
        /// for release.
        /// </summary>
        private IUIAgent mGameUIAgent = null;

        //通用单词数据节点
        private AllLettersData mAllLetterData = null;
        /// <summary>
        /// The order matters. The game type must be known before any play, and the ready notice
        /// must be registered before anyone sends it. GameConfigs is created here, so InitConfig
        /// and the config getters only work after Start has run.
        /// </summary>
        private void Init()
        {
            // Cached for CutWsScore, which does nothing while this is still null.
            mAllLetterData = Singletons<AllLettersData>.Instance;
            string gameName = m_Data.readyNoticeName.ToString();

            if (!string.IsNullOrEmpty(gameName))
            {
                // The game type is the first digit of the ready notice number: 3105 becomes
                // "3105", whose first character '3' gives GameType 3. A negative number would
                // start with '-', and int.Parse throws on that.
                GameType = int.Parse(gameName[0].ToString());
            }

            // IsSimulateWord is read only once, here. OnPrefabReady and BGMName instead read
            // curClientConfig again each time.
            GameSettingComponent gameSettingComponent = ComponentSingletons.Get<GameSettingComponent>(ComponentName.Setting);
            if (gameSettingComponent != null && gameSettingComponent.clientConfig != null)
            {
                IsSimulateWord = gameSettingComponent.clientConfig.isSimulateWord;
            }
            Scenario = Singletons<ScenarioManager>.Instance;

            GameConfigs = new GameData();
            // This is how the quick-pass notice reaches the success path.
            m_OnQuickPassGame.AddListener(PlaySuccessAnim);
            
            InitNotices();

            //initial game position      
            InitPrefabPosition();
        }
        /// <summary>
        /// Creates each list on first use and empties it on later calls, so the same instances
        /// survive between rounds. curWordGroupID is left alone and is replaced by the word sources
        /// instead.
        /// </summary>
        private void InitWordList()
        {
            if(curWords==null)
            curWords = new List<string>(); 
            else curWords.Clear();
            if (curPlayWordList == null)
                curPlayWordList = new KeyValueList <int, string >();
            else curPlayWordList.Clear(false);

            if (curPlayWordTrueIdList == null)
                curPlayWordTrueIdList = new KeyValueList<int, string>();
            else curPlayWordTrueIdList.Clear(false);

            if (curReviewWordIdList == null)
                curReviewWordIdList = new KeyValueList<int, string>();
            else curReviewWordIdList.Clear(false);
            
        }

        /// <summary>
        /// The lists are emptied before they are filled. A second start therefore replaces the
        /// letters instead of adding to them. The word-card game's words are the cards chosen for it.
        /// </summary>
        private void GetPlayWord()
        {
            // Emptying first means a repeated start replaces the round's words instead of adding
            // to them.
            InitWordList();
            // Simulated words take precedence over the word-card flag and over the mission proxy.
            if (IsSimulateWord)
            {
                FillDataBySimulateWord();
                return;
            }
            if (isWordCardGame)
            {
                curWords.AddRange(ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules).WordCardGameCards);
                return;
            }

            // Mission path. If the proxy or its letter table is missing, the lists stay empty.
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions);
            if (mProxyEnMissions != null)
            {
                // The group words are cast to KeyValueList<int, string>; a result of any other
                // type throws InvalidCastException.
                curWordGroupID = (KeyValueList<int, string>)mProxyEnMissions.MissionDataOperater.GetCurGroupWords("");
                if (mProxyEnMissions.GetTabelModel(EnMissionCfg.LetterData) != null)
                {
                    string wordName = string.Empty;
                    // Words and TrueWords are read as parallel arrays with the same index, and
                    // each entry must parse as an int. For example, Words ["7"] and TrueWords
                    // ["12"], where letter 12 is named X, give curPlayWordList {7: X},
                    // curPlayWordTrueIdList {12: X} and curWords [X].
                    for (var i = 0; i < mProxyEnMissions.Words.Length; i++)
                    {
                        var wordID = int.Parse(mProxyEnMissions.Words[i]);
                        var trueID = int.Parse(mProxyEnMissions.TrueWords[i]);
                        LetterData ld = Singletons<AllLettersData>.Instance.GetLetterData(trueID);
                        wordName = ld.letterName;
                        AddGameDataToWords(wordID, ref wordName);
                        curPlayWordTrueIdList.Put(int.Parse(mProxyEnMissions.TrueWords[i]), ld.letterName);
                    }
                    // Runs after the loop, so it only pads a round that ended up with exactly one
                    // word.
                    CheckSingleWordGameData();
                    // Mastered sorting throws away everything built above and rebuilds all three
                    // lists from the review group instead.
                    if (mProxyEnMissions.GameType == (int)EnGameType.SortingMastered)
                    {
                        curPlayWordList = new KeyValueList<int, string>();
                        curPlayWordTrueIdList = new KeyValueList<int, string>();
                        curWords = new List<string>();
                        // The same enum value serves as the filter passed here and as the cap on
                        // how many review entries the loop below takes.
                        KeyValueList<int, List<int>> reviewList = Singletons<AllLettersData>.Instance.GetReviewList((int)EnGameMode.Factory, mProxyEnMissions.ReviewGroupId, (int)WordFilterType.TrueIdWords);

                        for (int i = 0; i < reviewList.Size; i++)
                        {
                            // Only the first (int)WordFilterType.TrueIdWords keys are used;
                            // further keys are skipped.
                            if (i < (int)WordFilterType.TrueIdWords)
                            {
                                // Review keys are letter ids, so both lists get the same key and
                                // name.
                                LetterData ld = Singletons<AllLettersData>.Instance.GetLetterData(reviewList.Keys[i]);
                                curPlayWordList.Put(ld.letterId, ld.letterName);
                                curPlayWordTrueIdList.Put(ld.letterId, ld.letterName);

                                curWords.Add(ld.letterName);
                            }                                
                        }
                    }
                }                  
            }
        }
        /// <summary>
        /// Keeps curPlayWordList and curWords in step. The ref parameter is only read.
        /// </summary>
        private void AddGameDataToWords(int wordID, ref string word)
        {
            curPlayWordList.Put(wordID, word);
            curWords.Add(word);
        }
        /// <summary>
        /// A one-word round is padded with up to two other words from the group, taken in key
        /// order. Example: the round holds a, and the group keys give a, b, c, d; a is skipped, b
        /// and c are added, and the loop stops with three words. A group with fewer distinct names
        /// adds fewer.
        /// </summary>
        private void CheckSingleWordGameData()
        {
            if (IsSingleWordData)
            {
                string word;
                List<int> keys = curWordGroupID.Keys;
                int keyCount = keys.Count;
                int i = 0;
                int maxCount = 2;
                for (int j=0;j< keyCount; j++)
                {
                    int wordID = keys[j];
                    word = curWordGroupID[wordID];

                    // The comparison is by name, so an entry with a different id but the same name
                    // is skipped too.
                    if (word != curWords[0])
                    {
                        i++;
                        AddGameDataToWords(wordID, ref word);
                        if (i >= maxCount)
                        {
                            break;
                        }
                    }
                }
            }            
        }
        /// <summary>
        /// A fixed two-word round with a five-entry group. It needs no proxy and suits the
        /// simulated-word setting.
        /// </summary>
        private void FillDataBySimulateWord()
        {
            this.curWordGroupID = new KeyValueList<int, string>();
            curPlayWordList.Put(21, "U");
            curPlayWordList.Put(5, "E");
            curPlayWordTrueIdList.Put(21, "U");
            curPlayWordTrueIdList.Put(5, "E");
            curWords.Add("U");
            curWords.Add("E");
            this.curWordGroupID.Put(21, "U");
            this.curWordGroupID.Put(5, "E");
            this.curWordGroupID.Put(1, "A");
            this.curWordGroupID.Put(9, "I");
            this.curWordGroupID.Put(15, "O");
        }
        /// <summary>
        /// The disposed flag is set first, so a ready notice arriving late is ignored by
        /// OnPrefabReady and StartGame. DestroyImmediate runs OnDestroy at once, which clears
        /// m_Data; that is why the sounds are deactivated before it.
        /// </summary>
        public void PurgeMissionPrefab()
        {
            mIsDisposed = true;
            "DeactiveAudioList".Var<List<AudioClip>>(m_Data.sounds).VarEnd<ISoundNotice>("SoundNotice");
            DestroyImmediate(this.gameObject);
        }
        /// <summary>
        /// int.MaxValue means the config has no ready notice; OnDestroy applies the same test
        /// before it unregisters.
        /// </summary>
        private void InitNotices()
        {
            if (m_Data != null)
            {
                if(m_Data.readyNoticeName != int.MaxValue)
                    NoticeManagerExtensions.AddNotice(m_Data.readyNoticeName, OnPrefabReady);
            }
        }
        /// <summary>
        /// Turns the phase list into a chain. Only the first phase listens to m_OnReady, and each
        /// phase gets this game, its next phase and its previous phase. With phases P0, P1 and P2,
        /// P1 gets next P2 and previous P0, while P2 gets next null.
        /// </summary>
        private void AddReadyEvent()
        {
            int count = m_PhaseList.Count;
            // A ref argument needs a variable, and this cannot be passed by ref inside a class, so
            // a local copy is used.
            GameFoundation game = this;
            if (count > 0)
            {
                for (int i = 0; i < count; ++i)
                {
                    GamePhase curPhase = m_PhaseList[i];
                    if(i == 0)
                    {
                        m_OnReady.AddListener(curPhase.PhaseBegin);
                    }
                    int preIndex = i - 1;
                    int afterIndex = i + 1;

                    GamePhase preGamePhase = preIndex >= 0 ? m_PhaseList[preIndex] : null;
                    
                    GamePhase afterGamePhase = afterIndex < count ? m_PhaseList[afterIndex] : null;
                    
                    curPhase.InitGamePhase(ref game, afterGamePhase, preGamePhase);
                }
            }
        }

        /// <summary>
        /// The ref notice is sent only once the IOC containers have finished. Until then the method
        /// registers itself as a callback and tries again when they are ready.
        /// </summary>
        private void GamePrepared(){
            if (Singletons<IOCManager>.Instance.IsContainersFinished)
            {
                if(m_Data != null){
                    var notice = Pooling<PrefabRefNotice>.From();
                    notice.SendRef(this, m_Data.readyNoticeName);
                }
            }
            else
            {
                IOCManager.OnContainersReady(GamePrepared);
            }
        }
        /// <summary>
        /// Returns the first phase, in list order, that implements IReadyGamePhase, or null if
        /// there is none.
        /// </summary>
        public IReadyGamePhase GetReadyGamePhase()
        {
            IReadyGamePhase readyGamePhase = null;
            int count = m_PhaseList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (m_PhaseList[i] is IReadyGamePhase)
                {
                    readyGamePhase = m_PhaseList[i] as IReadyGamePhase;
                    break;
                }
            }
            return readyGamePhase;
        }

        /// <summary>
        /// Returns the first phase of type T or a subtype, or null. GetGamePhase below gives the
        /// same result.
        /// </summary>
        public T GetPhase<T>() where T : GamePhase
        {
            int count = m_PhaseList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (m_PhaseList[i] is T)
                {
                    return m_PhaseList[i] as T;
                }
            }
            return null;
        }
        public T GetGamePhase<T>() where T : GamePhase
        {
            GamePhase game = null;
            int count = m_PhaseList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (m_PhaseList[i] is T)
                {
                    game = m_PhaseList[i];
                    break;
                }
            }
            return game as T;
        }
        /// <summary>
        /// In testing mode the object is hidden and Init is skipped, so the ready notice is never
        /// registered and the game never starts. The scale is applied after Init.
        /// </summary>
        protected virtual void Start()
        {
            if (testing)
            {
                this.gameObject.SetActive(false);
                return;
            }
            Init();
            if (m_Data != null && m_Data.isScaleAfterInit)
            {
                this.transform.localScale = m_Data.scaleAfterInit;
            }
        }

        /// <summary>
        /// StopBGM must run before m_Data is cleared, because BGMName reads it. Clearing the fields
        /// last makes any late notice handler see a null m_Data and return early.
        /// </summary>
        public void OnDestroy()
        {
            StopBGM();
            Pooling<GameTimeNotice>.To(mGameTimeNotice);
            if (m_Data != null)
            {
                if(m_Data.readyNoticeName != int.MaxValue)
                    NoticeManagerExtensions.RemoveNotice(m_Data.readyNoticeName,OnPrefabReady);
            }
            // Unregisters the handlers that OnPrefabReady added through AddNotices.
            NoticeManagerExtensions.RemoveNotice(NoticeName.MissionFinished, OnMissionFinished);
            NoticeManagerExtensions.RemoveNotice(NoticeName.GameCheckOpenLoad, OnCheckOpenLoad);
            NoticeManagerExtensions.RemoveNotice(NoticeName.Game_QuickPassGame, OnQuickPassGame);

            if(m_OnReady != null)
            m_OnReady.RemoveAllListeners();
            if(onExternalAction != null)
            onExternalAction.RemoveAllListeners();
            Utils.Reclaim(m_Data);
            Utils.Reclaim(GameConfigs);
            IsCheckMistake = false;
            // Only the correct and mistake counters are reset; Star and Score keep their values.
            ClearData();

            m_Data = null;
            Scenario = null;
            m_OnReady = null;
            GameConfigs = null;
            mGameTimeNotice = null;
            onExternalAction = null;
            m_OnQuickPassGame = null;
        }

        public void ClearData()
        {
            DataCorrect = 0;
            DataMistake = 0;
        }

        /// <summary>
        /// Loads the config tables into GameConfigs. GetConfValue, GetConfValueByName and
        /// GetDataSource depend on this, and it can only run after Init has created GameConfigs.
        /// </summary>
        public void InitConfig()
        {
            GameConfigs.InitConfs(m_Data.configs);
        }
        /// <summary>
        /// This runs after the ready notice. The word lists are filled before m_OnReady starts the
        /// first phase, so phases can read them when they begin. The word-card game opens its
        /// controls, whose back button leaves it.
        /// </summary>
        private void StartGame(ref INotice param)
        {
            // A purged or destroyed game may still receive the ready notice; this guard stops it
            // from starting.
            if(mIsDisposed||m_Data==null)
            {
                return;
            }
            if(mProxyEnMissions == null)
            {
                mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions);
            }
            
            Singletons<Tester>.Instance.Log(-1, $"[Game Fondation] Game start...");
            // The object is made active before any phase begins.
            gameObject.SetActive(true);

            GetPlayWord();
            if (isWordCardGame)
                OpenGameUI(LeaveWordCardGame);

            "ActiveAudioList".Var<List<AudioClip>>(m_Data.sounds).VarEnd<ISoundNotice>("SoundNotice");

            // The theme music is chosen through BGMName, so the mission proxy should be set before
            // this point.
            StartBGM();
            m_OnReady.Invoke(param);

            // Makes sure a timer notice exists for TimeStartStamp and CommitGameUsedTime.
            this.CheckTimeNoticeNotEmpty();

            NoticeManagerExtensions.Dispatch(NoticeName.PlenishGameBg, false);//加载背景
            
        }

        /// <summary>
        /// Sends the same activation message that StartGame sends for the config's sounds.
        /// </summary>
        public void AddAudioClipToList(List<AudioClip> audioClips)
        {
            "ActiveAudioList".Var<List<AudioClip>>(audioClips).VarEnd<ISoundNotice>("SoundNotice");
        }
        public void AddAudioClipToList(AudioClip audioClip)
        {
            List<AudioClip> param = new List<AudioClip>();
            param.Add(audioClip);
            AddAudioClipToList(param);
        }

        /// <summary>
        /// Does nothing when BGMName resolves to an empty string. It fills the same first slots
        /// that PlayGameAudio uses for the name, the music flag, the callback and the volume, and
        /// sends no further values.
        /// </summary>
        public void StartBGM()
        {
            if (!string.IsNullOrEmpty(BGMName))
            {
                "PlayAudio".Var<string>(BGMName)
                    .Var<bool>(true).VarEmpty<Action>().Var<float>(0.15f).VarEnd<ISoundNotice>("SoundNotice");
            }
        }
        /// <summary>
        /// Finds the track through BGMName in the same way as StartBGM.
        /// </summary>
        public void StopBGM()
        {
            if (!string.IsNullOrEmpty(BGMName))
            {
                "StopBGM".Var<string>(BGMName).Var<bool>(true).Var<float>(1f).VarEnd<ISoundNotice>("SoundNotice");
            }
        }

        /// <summary>
        /// The message carries the volume before the interval, which is the reverse of the
        /// parameter order.
        /// </summary>
        public void PlayGameAudio(string _audioName, float _interval, bool isBGM, Action action, float _Vum  =1, bool _isLoop = false)
        {
            "PlayAudio".Var<string>(_audioName).Var<bool>(isBGM).Var<Action>(action)
                .Var<float>(_Vum).Var<float>(_interval).Var<bool>(_isLoop).VarEnd<ISoundNotice>("SoundNotice");
        }
        /// <summary>
        /// Plays once with no interval, as a sound effect, with no callback and full volume.
        /// </summary>
        public void PlayGameAudio(string _audioName)
        {
            PlayGameAudio(_audioName, 0, false, null);
        }
        public void StopGameAudio(string _audioName)
        {
            "StopAudio".Var<string>(_audioName).VarEnd<ISoundNotice>("SoundNotice");
        }

        /// <summary>
        /// Accepts the ready notice. With simulated words enabled, a notice this game sent itself
        /// is ignored. The notice is flagged as received, the phases are linked, the game's own
        /// handlers are subscribed, and then the game starts.
        /// </summary>
        private void OnPrefabReady(ref INotice param)
        {
            if (mIsDisposed || m_Data == null)
            {
                return;
            }

            if (curClientConfig.isSimulateWord && param.CheckSender(this))
            {
                return;
            }
            // Lets the sender see that a game took the notice.
            param.IsRecivedNotice = true;
            AddReadyEvent();
            // A bool ready notice carries the experience flag. The notice is returned to its pool
            // once the game has started with it.
            if (param is CommonValueNotice<bool>)
            {
                IsExperience = (param as CommonValueNotice<bool>).Value;
            }
            // These handlers carry RegisterNotification attributes; OnDestroy removes them by
            // name.
            this.AddNotices(OnMissionFinished);
            this.AddNotices(OnCheckOpenLoad);
            this.AddNotices(OnQuickPassGame);
            StartGame(ref param);
            // The bool notice is pooled once StartGame returns, so phases must not keep it after
            // PhaseBegin.
            if (param is CommonValueNotice<bool>)
                Pooling<CommonValueNotice<bool>>.To(param as CommonValueNotice<bool>);
        }

        /// <summary>
        /// Switches only the colliders on go itself, not those on its children.
        /// </summary>
        public void ColliderCon(GameObject go, bool isOpen)
        {
            Collider[] colliders = go.GetComponents<Collider>();
            int colliderCount = colliders.Length;
            for (int i = 0; i < colliderCount; ++i)
            {
                colliders[i].enabled = isOpen;
            }
        }

        /// <summary>
        /// Invoked only if this method is subscribed somewhere to a notice.
        /// </summary>
        private void OnQuickPassSection(ref INotice param)
        {
            if (m_OnQuickPassSection != null)
                m_OnQuickPassSection.Invoke();
        }
        /// <summary>
        /// Runs every m_OnQuickPassGame listener, including PlaySuccessAnim, which Init added.
        /// </summary>
        [RegisterNotification(NoticeName.Game_QuickPassGame, override_: true)]
        private void OnQuickPassGame(ref INotice param)
        {           
            if (m_OnQuickPassGame != null)
                m_OnQuickPassGame.Invoke();
            Singletons<Tester>.Instance.Log(-1, $"[Game Fondation] 快速过关");
        }

        /// <summary>
        /// Expects an OpenLoadNotice whose value is a callback. A single game shows the asset
        /// loading widget and runs the callback when loading completes; otherwise the callback runs
        /// at once.
        /// </summary>
        [RegisterNotification(NoticeName.GameCheckOpenLoad, override_: true)]
        private void OnCheckOpenLoad(ref INotice param)
        {
            if (mIsStartLoadNewMap || m_Data == null)
            {
                return;
            }
            OpenLoadNotice notice = param as OpenLoadNotice;
            if (m_Data.isSingleGame)
            {
                var uiArg = UIArg.CreateArg("AssetsLoadingWidget", Consts.GetUIABName("ui_assets_loading_widget"), null);
                UIService<UIManager>.Instance.OpenUI(uiArg.SetUIStringParmas("default"));
                // 加载完成的回调
                UIService<UIManager>.Instance.GetView<AssetsLoadingWidget>("AssetsLoadingWidget",false).onLoadComplete = notice.Value;
            }
            else
            {
                notice.Value();
            }
        }

        /// <summary>
        /// Restores the background. A single game is detached from its parent, so destroying that
        /// parent no longer destroys this game as well.
        /// </summary>
        [RegisterNotification(NoticeName.MissionFinished, priority: (int)NoticePriority.LAYOUT_DEBUG)]
        private void OnMissionFinished(ref INotice param)
        {
            NoticeManagerExtensions.Dispatch(NoticeName.PlenishGameBg, false);
            if (m_Data != null)
            {
                if (m_Data.isSingleGame)
                {
                    this.transform.SetParent(null);
                }
            }
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so UnloadAssets runs before OnDestroy
        /// clears the game's state.
        /// </summary>
        [RegisterNotification(NoticeName.GameDestroy, override_: true, priority: (int)NoticePriority.LAYOUT_DEBUG)]
        private void OnMissionDestroy(ref INotice param)
        {
            Destroy(this.gameObject);
            UnloadAssets();
        }

        //** 卸载用到的资源
        public void UnloadAssets()
        {
            // Unloads every recorded bundle, then the current game bundle named by the mission
            // proxy, and then clears the record. A second call therefore only unloads the proxy's
            // bundle.
            if (mAssetBundlesManager == null)
            {
                mAssetBundlesManager = Singletons<AssetBundlesManager>.Instance;
            }
            int count = GameAssetsName.Count;
            for (int i = 0; i < count; i++)
            {
                mAssetBundlesManager.UnloadAB(GameAssetsName[i]);
                Singletons<Tester>.Instance.Log(25, GameAssetsName[i]);
            }
            mAssetBundlesManager.UnloadAB(mProxyEnMissions.CurGameABName);
            GameAssetsName.Clear();
        }

        /// <summary>
        /// Bundle names recorded by the code that loads them. The property is get-only, but the
        /// list itself can be changed.
        /// </summary>
        public List<string> GameAssetsName { get; } = new List<string>();

        


        #region IDataLoader
        /// <summary>
        /// Returns values only after InitConfig has loaded the tables.
        /// </summary>
        public ValueObject GetConfValue(int confName, string row, string col)
        {
            return GameConfigs.GetConfValue(confName, row, col);
        }

        /// <summary>
        /// Looks up the numeric table id by name in the "configs" category first. For example, if
        /// configs["level"] holds 4, the call becomes GetConfValue(4, row, col).
        /// </summary>
        public ValueObject GetConfValueByName(string name,string row,string col)
        {
            int confName = GameConfigs.GetValue("configs", name).AsInt;
            return GetConfValue(confName, row, col);
        }

        public ValueObject GetData(string categ, string key)
        {
            return GameConfigs.GetValue(categ, key);
        }
        /// <summary>
        /// Stores the value as given, whatever its name says.
        /// </summary>
        public void SetDataAsInt(string categ, string key, ValueObject val)
        {
            GameConfigs.SetValue(categ, key, val);
        }
        /// <summary>
        /// Returns null for a table id that was never loaded.
        /// </summary>
        public JSONObject GetDataSource(int confName)
        {
            var dict = GameConfigs.ConfigDict;
            if(!dict.ContainsKey(confName))
                return null;
            return dict[confName].Source;
        }

        public T GetProxy<T>(int name) where T : IProxy
        {
            return Singletons<DataManager>.Instance.GetDataProxy<T>(name);
        }
        #endregion
        public void SendNotice(INotice notice)
        {
            NoticeManagerExtensions.Send(notice, int.MaxValue, false);
        }

        /// <summary>
        /// 发送命令给目标.
        /// 可选是否由内部清理param对象.
        /// </summary>
        /// <param name="controllerName">Controller name.</param>
        /// <param name="commandName">Command name.</param>
        /// <param name="param">Parameter.</param>
        /// <param name="paramToPool">If set to <c>true</c> will clear param to pool.</param>
        public void SendCommand(int controllerName, int commandName, ICommandParam param = null, bool paramToPool = true)
        {
            // With paramToPool left true, a param supplied by the caller is also returned to the
            // Notice pool, so the caller must not use it after this call; pass false to keep it.
            if (param == null)
            {
                param = Pooling<Notice>.From();
            }
            NoticeManagerExtensions.SendCommand(param, controllerName, commandName, int.MaxValue);
            if (paramToPool)
            {
                Pooling<Notice>.To(param as Notice);
            }
        }

        /// <summary>
        /// When the game was started singly from the timeline, the continuation runs at once;
        /// otherwise the scenario manager breaks out to the timeline and takes the continuation.
        /// </summary>
        public void BreakGameAndBackToTL(Action gameContinue,bool isSingleFromTimeline = false)
        {
            if (isSingleFromTimeline)
            {
                gameContinue();
                return;
            }
            Scenario.BreakGameAndBackToTimeline(gameContinue);
        }
        //正常结算
        public void PlaySuccessAnim()
        {
            // Input and timing stop first, so nothing else can be scored or time out during the
            // settlement.
            Singletons<Tester>.Instance.Log(-1, $"[Game Fondation] Game finished");
            ResetTimeOut();
            StopBGM();
            Singletons<MouseInputer>.Instance.onClickNoneDown = null;
            Singletons<MouseInputer>.Instance.CloseInput();
            Singletons<MouseInputer>.Instance.Dispose();

            WaterWaveEffect.Instance.isWaterWave = false;

            // For every proxy game type except 5, stars and score are computed before the
            // settlement is shown. Type 5 only sends the played data, even in experience mode.
            if (mProxyEnMissions.GameType != 5)
            {
                Star = GetPlayerStar();
                if (mProxyEnMissions.CurLessonTotalStar != 0)
                {
                    // Score is the share of the lesson's total stars: 2 stars of 3 gives 66.67.
                    // With a total of 0, Score keeps its earlier value.
                    Score = ((float)Star / mProxyEnMissions.CurLessonTotalStar) * 100;
                }
                // Adds to the lesson's running total.
                mProxyEnMissions.CurLessonStarNum += Star;
                if (!IsExperience)
                {
                    SendGameData(true);
                }
                // The settlement appears on a later update, not in this call.
                Singletons<GameUpdater>.Instance.CallLater(GameSettlementShow);
                PlayGameAudio("successBG", 0, true, null, 0.3f);
            }
            else
            {
                SendGameData(true);
            }

        }
        /// <summary>
        /// The notice goes back to its pool as soon as PlaySuccessAnim returns.
        /// </summary>
        private void GameSettlementShow(int time)
        {
            var notice = Pooling<SuccessAnimNotice>.From();
            notice.PlaySuccessAnim(null, false, Star, IsExperience, GameType);
            Pooling<SuccessAnimNotice>.To(notice);
        }
        /// <summary>
        /// Reading PlayedDataParam refreshes every field just before the data is saved.
        /// </summary>
        private void SendGameData(bool isSend = true)
        {
            if (isSend)
                "SavePlayedData".Var<GamePlayedDataParam>(PlayedDataParam).VarEnd<IPlayedData>("PlayedDataNotice");
        }

        /// <summary>
        /// Rates the play from DataMistake against the activity row whose prefab_id matches this
        /// game's ready notice number. Example: three_star 0 and two_star 2 give 3 stars for 0
        /// mistakes, 2 stars for 1 or 2 mistakes, and 1 star for 3 or more. With no matching row,
        /// or with a row whose id is 0, the result is 0. If several rows match, the last one wins.
        /// </summary>
        private int GetPlayerStar()
        {
            int star = 0;
            if (mProxyEnMissions == null)
            {
                mProxyEnMissions = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions);
            }
            var missionTab = mProxyEnMissions.GetTabelModel(EnMissionCfg.Activity);
            if (missionTab != null)
            {
                var rowDatas = missionTab.Source;
                int count = rowDatas.Count;
                for (var j = 0; j < count; j++)
                {
                    var rowData = rowDatas[j];
                    if ((int)rowData["prefab_id"].f == m_Data.readyNoticeName)
                    {
                        int missionId = (int)rowData["id"].f;
                        if (missionId != 0)
                        {
                            int threeStarNum = (int)rowData["three_star_mistake_num"].f;
                            int twoStarNum = (int)rowData["two_star_mistake_num"].f;
                            if (DataMistake > twoStarNum)
                            {
                                star = 1;
                            }
                            else if (DataMistake > threeStarNum && DataMistake <= twoStarNum)
                            {
                                star = 2;
                            }
                            else if (DataMistake <= threeStarNum)
                            {
                                star = 3;
                            }
                            Singletons<Tester>.Instance.Log(-1, $"log: Missing {DataMistake}");
                            Singletons<Tester>.Instance.Log(38, missionId.ToString(), star.ToString());
                        }
                    }
                }
            }
            return star;
        }
        public string GetStageGameConfigID()
        {
            // The command fills Value before it returns, so the result is read before the notice
            // goes back to its pool.
            var stageGameConfigNotice = Pooling<CommonValueNotice<string>>.From();
            NoticeManagerExtensions.SendCommand(stageGameConfigNotice, ControllerName.GetTileMapBeforeGame, CommandName.GetTileMapBeforeGame_Game_Info, 1);
            var result = stageGameConfigNotice.Value;
            Pooling<CommonValueNotice<string>>.To(stageGameConfigNotice);
            return result;
        }

        public void InitPrefabPosition()
        {
            if (m_Data == null)
                return;
        }

        /// <summary>
        /// Passes a function block's action on to every external listener.
        /// </summary>
        public void HandleFuncBlockAction(IPlayableFuncBlock source, string actionName, ValueObject[] paramList)
        {
            onExternalAction.Invoke(source, actionName, paramList);
        }
        //时间统计
        private void CheckTimeNoticeNotEmpty()
        {
            // Takes a timer notice from the pool only if none is held.
            if(mGameTimeNotice == null)
            {
                mGameTimeNotice = Pooling<GameTimeNotice>.From();
            }
        }

        public void TimeStartStamp()
        {
            // A start stamp always has a timer behind it.
            CheckTimeNoticeNotEmpty();
            mGameTimeNotice.GetTimeStamp(ref mTimeStartStamp);
        }
        public void CommitGameUsedTime(bool isReset)
        {
            // Does nothing when no timer is held. Otherwise it writes the elapsed time to
            // mUsedTime and returns the notice, so the next TimeStartStamp takes a fresh one.
            if (mGameTimeNotice != null)
            {
                mGameTimeNotice.EndTimer(ref mUsedTime, isReset);
                Pooling<GameTimeNotice>.To(mGameTimeNotice);
                mGameTimeNotice = null;
            }
        }

        /// <summary>
        /// Starts idle counting and resets it on every input notice.
        /// </summary>
        private void CheckInputTimeOut()
        {
            this.AddNotices(ReCheckTime);
            mIsScreenSaverStart = true;
        }

        [RegisterNotification(NoticeName.NoticeInput)]
        private void ReCheckTime(ref INotice param)
        {
            // Any input clears the page flag, restarts the count, restores the background and
            // reopens the mouse input that the timeout closed.
            mIsScreenSaverUIShow = false;
            mIsScreenSaverStart = true;
            mStartScreenSaverTime = 0;
            NoticeManagerExtensions.Dispatch(NoticeName.PlenishGameBg, false);//加载背景
            Singletons<MouseInputer>.Instance.OpenInput();
        }

        /// <summary>
        /// Stops listening for input, stops counting, and closes the timeout page if it is still
        /// open.
        /// </summary>
        private void ResetTimeOut()
        {
            NoticeManagerExtensions.RemoveNotice(NoticeName.NoticeInput, ReCheckTime);
            mIsScreenSaverStart = false;
            mStartScreenSaverTime = 0;
            if (mIsScreenSaverUIShow)
            {
                Singletons<Tester>.Instance.Log(-1, $"[Game Fondation] 操作超时界面未正常关闭");
                mIsScreenSaverUIShow = false;
                UIService<UIManager>.Instance.GetView<CheckTimeOutPage>("CheckTimeOutPage", false).Close();
            }
        }

        /// <summary>
        /// Called every frame. A left click restarts the count unless the page is showing. Once
        /// mStartScreenSaverTime reaches 30 seconds, which is about 1800 frames at 60 frames per
        /// second, the page opens, mouse input closes, and counting stops until ReCheckTime.
        /// </summary>
        private void CheckScreenSaver()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!mIsScreenSaverUIShow)
                {
                    mStartScreenSaverTime = 0;
                }
            }
            if (mIsScreenSaverStart)
            {
                mStartScreenSaverTime += Time.deltaTime;
                if (mStartScreenSaverTime >= mFinishScreenSaverTime)
                {
                    Singletons<Tester>.Instance.Log(-1, $"[Game Fondation] Click time out");
                    mStartScreenSaverTime = 0;
                    mIsScreenSaverStart = false;
                    mIsScreenSaverUIShow = true;                    
                    UIService<UIManager>.Instance.OpenUI(this, UIArg.CreateArg("CheckTimeOutPage", Consts.GetUIABName("ui_check_time_out")));
                    NoticeManagerExtensions.Dispatch(NoticeName.PlenishGameBg, false);
                    Singletons<MouseInputer>.Instance.CloseInput();
                }
            }
        }

        /// <summary>
        /// The agent is created once, and every call replaces the back action and the open and
        /// visible flags.
        /// </summary>
        public IUIAgent OpenGameUI(UnityAction action, bool isOpen = true, bool IsViewVisible = true)
        {
            if (mGameUIAgent == null)
            {
                mGameUIAgent = FinessECS.GetUIAgent<PartsUIAgent>("GameUIComponentWidget", "UISystem");
                mGameUIAgent.ABName = Consts.GetUIABName("ui_game_ui_component_widget");
            }
            mGameUIAgent.UIEventArg = new GameUIComponentParam { backAction = action };
            mGameUIAgent.IsOpen = isOpen;
            mGameUIAgent.IsViewVisible = IsViewVisible;
            mGameUIAgent.Vaild = true;
            return mGameUIAgent;
        }
        /// <summary>
        /// Leaves the word-card game: its controls and the game are released with their bundles, and
        /// the word cards' home page opens again over the main screen.
        /// </summary>
        private void LeaveWordCardGame()
        {
            // The bundles are unloaded before PurgeMissionPrefab, which destroys this object
            // immediately.
            mGameUIAgent.WillRelease = true;
            mGameUIAgent.ABUnloads = new List<string> { Consts.TailWithDotAB(mGameUIAgent.ABName) };
            mGameUIAgent.Vaild = true;
            UnloadAssets();
            PurgeMissionPrefab();
            IUIAgent mainestAgent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
            mainestAgent.IsViewVisible = true;
            mainestAgent.Vaild = true;
            IUIAgent homeAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage", "UISystem");
            homeAgent.IsOpen = true;
            homeAgent.Vaild = true;
        }

        /// <summary>
        /// Lowers the stored score by one. It does nothing for id 0 or before Init has cached the
        /// letter data.
        /// </summary>
        public void CutWsScore(int wsId)
        {
            if (mAllLetterData != null&&wsId != 0)
            {
                mAllLetterData.SetWsScore(wsId, mAllLetterData.GetWsScore(wsId) - 1);
            }          
        }


        #region 游戏数据属性

        /// <summary>
        /// Looked up again on every read; it is null if the setting component is absent.
        /// </summary>
        public ClientConfig curClientConfig
        {
            get
            {
                return ComponentSingletons.Get<GameSettingComponent>(ComponentName.Setting)?.clientConfig;
            }
        }

        /// <summary>
        /// Returns int.MaxValue, the same value used to mean no ready notice, when there is no
        /// config.
        /// </summary>
        public int ReadyNoticeName
        {
            get
            {
                return m_Data != null ? m_Data.readyNoticeName : int.MaxValue;
            }
        }

        public float CameraZ
        {
            get
            {
                return m_Data != null ? m_Data.cameraZ : 0;
            }
        }

        public float UsedTime
        {
            get
            {
                return mUsedTime;
            }
        }

        public bool IsSingleGame
        {
            get
            {
                return m_Data != null && m_Data.isSingleGame;
            }
        }

        //获取玩法背景音
        public string BGMName
        {
            // Theme music comes from the proxy's theme, or from the config's test theme when words
            // are simulated. A theme outside the four cases gives an empty string, which makes
            // StartBGM and StopBGM do nothing.
            get
            {
                string result = "";
                if (m_Data != null)
                {
                    if (m_Data.isUseThemeBGM)
                    {
                        int nameIndex = 0;
                        if (!curClientConfig.isSimulateWord)
                        {
                            nameIndex = mProxyEnMissions != null ? mProxyEnMissions.VideoGameTheme : 0;
                        }
                        else
                        {
                            nameIndex = m_Data.testThemeId;
                        }
                        switch (nameIndex)
                        {
                            case (int)EnGameThemeID.Farm:
                                result = m_Data.curThemeBGMName.farmBGM;
                                break;
                            case (int)EnGameThemeID.Magic:
                                result = m_Data.curThemeBGMName.MagicBGM;
                                break;
                            case (int)EnGameThemeID.Sea:
                                result = m_Data.curThemeBGMName.SeaBGM;
                                break;
                            case (int)EnGameThemeID.Zoon:
                                result = m_Data.curThemeBGMName.ZooBGM;
                                break;
                        }
                    }
                    else
                    {
                        result = m_Data.BGMName;
                    }
                }
                return result;
            }
        }

        public GameConfig Data {
            get {
                return m_Data;
            }
        }

        /// <summary>
        /// A round counts as single-word when exactly one mission word was added.
        /// </summary>
        private bool IsSingleWordData
        {
            get
            {
                return curPlayWordList.Size == 1;
            }
        }

        public ReadyEvent OnReady
        {
            get
            {
                return m_OnReady;
            }
        }

        /// <summary>
        /// 统计信息设置
        /// </summary>
        public int GameType { get; set; }
        /// <summary>
        /// Each read copies the current statistics into the same stored value before returning it.
        /// </summary>
        public GamePlayedDataParam PlayedDataParam
        {
            get
            {
                mPlayedDataParam.timeStartStamp = mTimeStartStamp;
                mPlayedDataParam.usedTime = this.mUsedTime;
                mPlayedDataParam.dataCorrect = DataCorrect;
                mPlayedDataParam.dataMistake = DataMistake;
                mPlayedDataParam.star = Star;
                mPlayedDataParam.score = Score;
                return mPlayedDataParam;
            }
        }
        /// <summary>
        /// Both counters are reset only by ClearData.
        /// </summary>
        public int DataCorrect { get; set; } = 0;
        public int DataMistake { get; set; } = 0;
        public int Star { get; set; }
        public float Score { get; set; }
        public bool IsExperience { get; set; }
        public bool IsSimulateWord { get; private set; } = false;

        /// <summary>
        /// 当前游戏所处的游戏背景类型
        /// </summary>
        public int GameTheme
        {
            // Falls back to the farm theme when there is no mission proxy.
            get
            {
                if (mProxyEnMissions != null)
                    return mProxyEnMissions.VideoGameTheme;
                return (int)EnGameThemeID.Farm;
            }
        }

        #endregion


        /// <summary>
        /// Satisfies IGamePrefab with Unity's own gameObject.
        /// </summary>
        GameObject IGamePrefab.gameObject { get { return gameObject; } }
        public GameData GameConfigs { get; private set; } = null;
        public ScenarioManager Scenario { get; private set; } = null;
        /// <summary>
        /// The per-frame work is only the idle check, and that check counts only while idle
        /// counting is enabled.
        /// </summary>
        private void Update()
        {
            this.CheckScreenSaver();

            
        }
    }
}
