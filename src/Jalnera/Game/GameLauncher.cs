/*
 * Boots the app as a chain of callbacks, each step starting the next. Awake registers the
 * containers, data proxies and command controllers, starts the manifest load and runs the state
 * machine. The manifest's loader loads the client config and texts. That completion waits for the
 * IOC containers, then runs the app version check, whose Completion asks for the resource
 * versions. OnResVersionsChecked, registered for notice 2036, starts the preload; the preloaded
 * configs lead to the resource load, and NOTICE_RES_UPDATED finally moves the state machine to the
 * main screen. mPreloadNotice carries the preload list between two of these callbacks.
 */
using Jalnera.Applications.IOC;
using Jalnera.Applications.UI;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Audios;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The program's start: the object the first scene holds. It makes the framework's singletons,
    /// hands the engine's frames to GameUpdater, adds the containers to IOCManager, makes the UI root,
    /// registers the commands with their controllers, loads the bundle manifest and runs the app's state
    /// machine ("appFSM") from the main screen.
    /// </summary>
    public class GameLauncher : MonoBehaviour
    {
        /// <summary>
        /// The bundle that holds the manifest of all bundles.
        /// </summary>
        public const string MANIFEST_AB = "res";
        /// <summary>
        /// Sent through IOCManager from OnApplicationQuit.
        /// </summary>
        public const int NOTICE_APPLICATION_EXIT = -1000;
        public const int UI_CONTROLLER = 102;
        public const string APP_FSM = "appFSM";
        public const string LOCALS_AB = "locals/locals.ab";
        public const string MAIN_PREFABS_AB = "main/main_prefabs.ab";
        /// <summary>
        /// Dispatched by LoadMainPrefabs' loader once the main prefabs bundle is in.
        /// </summary>
        public const int NOTICE_MAIN_PREFABS_LOADED = -1018;

        /// <summary>
        /// Taken from the pool in OnResVersionsChecked and read again in OnFirstResLoaded, so it
        /// must stay set between the two callbacks.
        /// </summary>
        private PreloadResNotice mPreloadNotice;
        /// <summary>
        /// Kept in a field because the GameUpdater entry made in LoadMainPrefabs updates it every
        /// frame.
        /// </summary>
        private GameClickNoneEffecter mClickNoneEffecter;

        private void Awake()
        {
            Tester tester = Singletons<Tester>.Instance;
            GameUpdater updater = Singletons<GameUpdater>.Instance;
            NoticeManager noticeManager = Singletons<NoticeManager>.Instance;
            tester.Log(-1, "log: Game launcher started.");

            // The notification container is both set on the IOCManager instance and added like the
            // other containers.
            var notification = new NotificationContainer();
            IOCManager.Instance.NotificationContainer = notification;
            IOCManager.Add(notification);
            IOCManager.Add(new UIAgentsContainer());
            IOCManager.Add(new SoundContainer());
            IOCManager.Add(new StateMachineIOC());
            IOCManager.Add(new ViewProcessContainer());
            IOCManager.Add(new AppStartContainer());
            IOCManager.Add(new LessonDataContainer());
            IOCManager.Add(new PictureBookContainer());
            IOCManager.Add(new ProfileContainer());
            IOCManager.Add(new ParentsCenterContainer());
            IOCManager.Add(new TopicSettingContainer());
            IOCManager.Add(new MenusContainer());
            IOCManager.Add(new StudyEvaluatingContainer());
            IOCManager.Add(new ChildrenSongContainer());
            // The callback here only logs; OnClientConfigLoaded registers CheckAppVersion the same
            // way.
            IOCManager.OnContainersReady(OnContainersReady);

            DataManager dataManager = Singletons<DataManager>.Instance;
            dataManager.AddProxy(new ProfileProxy());
            dataManager.AddProxy(new ProxyGameSettings());
            dataManager.AddProxy(new ProxyModulesData());
            dataManager.AddProxy(new ProxyEnMissions());
            dataManager.AddProxy(new ProxyApplicatoin());
            tester.Log(-1, "log: Player logged in: " + Singletons<PlayerLocalData>.Instance.IsLogined);

            // LoadMainPrefabs later reads the root transform and this Canvas through UIManager, so
            // the root must exist before the preload finishes.
            new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas), typeof(UIManager));
            var uiController = new Controller(UI_CONTROLLER);
            // Each command is a component on the launcher's own GameObject and is grouped under
            // its controller's id.
            uiController.AddCommand(gameObject.AddComponent<GameUICommand>());
            noticeManager.AddController(uiController);
            var netController = new Controller(AppStartContainer.NET_CONTROLLER);
            netController.AddCommand(gameObject.AddComponent<NetAppVersionCommand>());
            netController.AddCommand(gameObject.AddComponent<ResVersionsCommand>());
            netController.AddCommand(gameObject.AddComponent<NetActivityCommand>());
            noticeManager.AddController(netController);
            var gameController = new Controller(ControllerName.GameTools);
            gameController.AddCommand(gameObject.AddComponent<MissionsCommand>());
            gameController.AddCommand(gameObject.AddComponent<GameTimeToolCommand>());
            gameController.AddCommand(gameObject.AddComponent<FirstNavigationCommand>());
            noticeManager.AddController(gameController);
            // This handler ends start-up.
            noticeManager.Register(LoadingWidget.NOTICE_RES_UPDATED, OnResUpdated);

            // OnManifestLoaded continues the chain once the "res" bundle is in.
            var manifestLoader = new SimpleLoader { OnLoaded = OnManifestLoaded, IsAutoRelease = true };
            manifestLoader.AddABUpdate(MANIFEST_AB);

            // OnResUpdated finds this component again by APP_FSM, so SearchName and the name given
            // to FinessECS must match.
            var appFSM = new GameObject(APP_FSM).AddComponent<AppFSMComponent>();
            var stateMachine = new ApplicationStateMachine();
            appFSM.SearchName = APP_FSM;
            appFSM.FSM = stateMachine;
            FinessECS.UpdateEntitas(APP_FSM, new string[] { "FSMSystem" }, appFSM);
            stateMachine.Run();
            gameObject.AddComponent<Temp>();
        }

        private void OnContainersReady()
        {
            Singletons<Tester>.Instance.Log(-1, "log: IOC containers ready.");
        }

        private void OnManifestLoaded(SimpleLoader loader)
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            // The manifest is the asset named "AssetBundleManifest" inside the "res" bundle; every
            // later bundle load in this chain comes after it is set.
            manager.ABManifest = manager.GetAsset<AssetBundleManifest>(MANIFEST_AB, "AssetBundleManifest");
            Singletons<Tester>.Instance.Log(-1, "log: Bundle manifest loaded.");
            var configLoader = new SimpleLoader { OnLoaded = OnClientConfigLoaded, IsAutoRelease = true };
            // The client config and the locals bundle go on one loader, whose OnLoaded is
            // OnClientConfigLoaded.
            configLoader.AddConfigUpdate(AssetBundlesManager.CLIENT_CONFIG_AB, "client_confs", false);
            configLoader.AddABUpdate(LOCALS_AB);
        }

        /// <summary>
        /// The client config and the packed texts are in (the checks' alerts read the texts): the checks.
        /// </summary>
        private void OnClientConfigLoaded(SimpleLoader loader)
        {
            AddTexts();
            // The version check is deferred through the containers' ready callback.
            IOCManager.OnContainersReady(CheckAppVersion);
        }

        private void AddTexts()
        {
            // Copied to a local because GetAB takes its name by ref.
            string locals = LOCALS_AB;
            Singletons<LocalsManager>.Instance.AddTexts(Singletons<AssetBundlesManager>.Instance.GetAB(ref locals));
        }

        /// <summary>
        /// The app version check (1028); when it lets the app go on, the resource versions (1030).
        /// </summary>
        private void CheckAppVersion()
        {
            Singletons<Tester>.Instance.Log(-1, "log: Checking the app version.");
            // OnResVersionsChecked is registered by its RegisterNotification attribute before
            // either request is sent.
            IOCExtensions.AddNotices(OnResVersionsChecked);
            // Notice 1028 goes to the net controller with the app-version sub. Its Completion
            // chains CheckResVersions.
            new ResVersionGetNotice { Completion = CheckResVersions }.Call(AppStartContainer.NET_CONTROLLER, 1028, NetAppVersionCommand.SUB_CHECK_APP_VERSION);
        }

        private void CheckResVersions()
        {
            Singletons<Tester>.Instance.Log(-1, "log: Checking the resource versions.");
            new ResVersionGetNotice().Call(AppStartContainer.NET_CONTROLLER, 1030, ResVersionsCommand.SUB_GET_VERSIONS_IN_INIT);
        }

        /// <summary>
        /// The resource versions are checked: the first batch preloads.
        /// </summary>
        [RegisterNotification(2036, true)]
        private void OnResVersionsChecked(ref INotice notice)
        {
            Singletons<Tester>.Instance.Log(-1, "log: Resource versions checked; preloading.");
            // The pooled notice fills Value with the preload items and calls OnFirstResLoaded when
            // the first batch is loaded.
            mPreloadNotice = Pooling<PreloadResNotice>.From();
            mPreloadNotice.GetPreloadRes(OnFirstResLoaded);
        }

        /// <summary>
        /// Hands the preloaded config tables to DataManager and the texts to LocalsManager, then
        /// opens the loading screen for the version loader (1030, sub 3).
        /// </summary>
        private void OnFirstResLoaded(SimpleLoader loader)
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            foreach (var item in mPreloadNotice.Value)
            {
                string name = item.resName;
                // Only items of type CONFIG_ASSET_BUNDLE are looked up. Other items, or a bundle
                // not found, give null and are skipped.
                AssetBundle ab = item.loadType == PreloadItem.LoadType.CONFIG_ASSET_BUNDLE ? manager.GetAB(ref name) : null;
                if (ab != null)
                    Singletons<DataManager>.Instance.AddConfigs(ab);
            }
            // The texts are read from the locals bundle again after the preload.
            AddTexts();
            Singletons<Tester>.Instance.Log(-1, "log: Configs and texts loaded; loading the updates.");
            // The main prefabs load starts before the resource load notice and finishes on its
            // own, dispatching NOTICE_MAIN_PREFABS_LOADED.
            LoadMainPrefabs();
            new Notice().Call(AppStartContainer.NET_CONTROLLER, 1030, ResVersionsCommand.SUB_START_LOAD_RES);
        }

        /// <summary>
        /// The games' shared prefabs, and the tap effect on the UI root that plays once they are in.
        /// </summary>
        private void LoadMainPrefabs()
        {
            Transform root = UIService<UIManager>.Instance.UIRootTransform;
            // The effecter is built on the UI root and takes the Canvas made with it in Awake.
            mClickNoneEffecter = new GameClickNoneEffecter(root) { curCanvasScaler = root.GetComponent<Canvas>(), GameClientNonePSMax = 5 };
            // Registered under the name "ClickNoneEffecter", so GameUpdater calls the effecter's
            // Update each frame.
            GameUpdater.Instance.Add(time => mClickNoneEffecter.Update(), "ClickNoneEffecter");
            var loader = new SimpleLoader { OnLoaded = target => NoticeManagerExtensions.Dispatch(NOTICE_MAIN_PREFABS_LOADED), IsAutoRelease = true };
            loader.AddABUpdate(MAIN_PREFABS_AB);
        }

        /// <summary>
        /// The updates are loaded: the first screen.
        /// </summary>
        private void OnResUpdated(ref INotice notice)
        {
            Singletons<Tester>.Instance.Log(-1, "log: Start-up done; opening the main screen.");
            var appFSM = FinessECS.SearchComponent<AppFSMComponent>(APP_FSM);
            // Setting StateName moves the app's state machine to the main screen state.
            appFSM.StateName = (int)EnumApplicationState.MainestPage;
        }

        private void Update()
        {
            // GameUpdater gets the engine's frames only through these three methods.
            GameUpdater.Instance.OnUpdate();
        }

        private void LateUpdate()
        {
            GameUpdater.Instance.OnLateUpdate();
        }

        private void FixedUpdate()
        {
            GameUpdater.Instance.OnFixedUpdate();
        }

        private void OnApplicationQuit()
        {
            IOCManager.SendNotice(NOTICE_APPLICATION_EXIT);
        }
    }
}
