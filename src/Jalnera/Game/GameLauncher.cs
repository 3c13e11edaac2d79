using Jalnera.Applications.UI;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Audios;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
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
        public const int NOTICE_APPLICATION_EXIT = -1000;
        public const int UI_CONTROLLER = 102;
        public const string APP_FSM = "appFSM";
        public const string MAIN_CONFS_AB = "main_confs/main_confs.ab";
        public const string LOCALS_AB = "locals/locals.ab";

        private void Awake()
        {
            Tester tester = Singletons<Tester>.Instance;
            GameUpdater updater = Singletons<GameUpdater>.Instance;
            NoticeManager noticeManager = Singletons<NoticeManager>.Instance;
            tester.Log(-1, "log: Game launcher started.");

            var notification = new NotificationContainer();
            IOCManager.Instance.NotificationContainer = notification;
            IOCManager.Add(notification);
            IOCManager.Add(new UIAgentsContainer());
            IOCManager.Add(new SoundContainer());
            IOCManager.Add(new StateMachineIOC());
            IOCManager.Add(new ViewProcessContainer());
            IOCManager.OnContainersReady(OnContainersReady);

            DataManager dataManager = Singletons<DataManager>.Instance;
            dataManager.AddProxy(new ProfileProxy());
            dataManager.AddProxy(new ProxyGameSettings());
            dataManager.AddProxy(new ProxyModulesData());
            dataManager.AddProxy(new ProxyEnMissions());
            dataManager.AddProxy(new ProxyApplicatoin());
            tester.Log(-1, "log: Player logged in: " + Singletons<PlayerLocalData>.Instance.IsLogined);

            new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas), typeof(UIManager));
            var uiController = new Controller(UI_CONTROLLER);
            uiController.AddCommand(gameObject.AddComponent<GameUICommand>());
            noticeManager.AddController(uiController);

            var manifestLoader = new SimpleLoader { OnLoaded = OnManifestLoaded, IsAutoRelease = true };
            manifestLoader.AddABUpdate(MANIFEST_AB);

            var appFSM = new GameObject(APP_FSM).AddComponent<AppFSMComponent>();
            var stateMachine = new ApplicationStateMachine();
            appFSM.SearchName = APP_FSM;
            appFSM.FSM = stateMachine;
            FinessECS.UpdateEntitas(APP_FSM, new string[] { "FSMSystem" }, appFSM);
            stateMachine.Run();
            appFSM.StateName = (int)EnumApplicationState.MainestPage;
            gameObject.AddComponent<Temp>();
        }

        private void OnContainersReady()
        {
            Singletons<Tester>.Instance.Log(-1, "log: IOC containers ready.");
        }

        private void OnManifestLoaded(SimpleLoader loader)
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            manager.ABManifest = manager.GetAsset<AssetBundleManifest>(MANIFEST_AB, "AssetBundleManifest");
            Singletons<Tester>.Instance.Log(-1, "log: Bundle manifest loaded.");
            var dataLoader = new SimpleLoader { OnLoaded = OnDataLoaded, IsAutoRelease = true };
            dataLoader.AddConfigUpdate(MAIN_CONFS_AB, "main_confs", false);
            dataLoader.AddABUpdate(LOCALS_AB, "", false);
            dataLoader.StartLoad();
        }

        /// <summary>
        /// Hands the config tables to DataManager and the texts to LocalsManager.
        /// </summary>
        private void OnDataLoaded(SimpleLoader loader)
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            string name = MAIN_CONFS_AB;
            Singletons<DataManager>.Instance.AddConfigs(manager.GetAB(ref name));
            name = LOCALS_AB;
            Singletons<LocalsManager>.Instance.AddTexts(manager.GetAB(ref name));
            Singletons<Tester>.Instance.Log(-1, "log: Configs and texts loaded.");
        }

        private void Update()
        {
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
