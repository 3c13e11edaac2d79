/*
 * Tests the splash slogan's fade and scene hand-off, the player's start-up order, a practice
 * item's download-and-enter flow, and the DOTween custom yield instructions. Views are built from
 * JSON view descriptions, each written as a bundle under a fresh GUID path in the writable folder,
 * then loaded through SimpleLoader and instantiated. Timing is driven frame by frame through
 * Engine, and the checks rely on its frame counts.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Tween = DG.Tweening.Tween;

namespace Game.Tests
{
    public class SplashPracticeTweenTests
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so App.Start runs before every test here.
        /// </summary>
        public SplashPracticeTweenTests() { App.Start(); }

        /// <summary>
        /// Queues the bundle on a SimpleLoader whose OnLoaded callback sets the flag, then fails
        /// the test unless the flag is set within 30 frames of Engine.RunUntil.
        /// </summary>
        static void Load(string ab)
        {
            bool loaded = false;
            new SimpleLoader { OnLoaded = loader => loaded = true, IsAutoRelease = true }.AddABUpdate(ab);
            Assert.True(Engine.RunUntil(() => loaded, 30));
        }

        /// <summary>A copy of the prefab of the view description, from a bundle in the app's writable folder.</summary>
        static GameObject Make(string view)
        {
            // A new GUID on each call keeps bundles made by different tests or calls from sharing
            // a path.
            string ab = "tests/" + Guid.NewGuid() + ".ab";
            string path = StringUtils.ResourceReadWritePath(StringUtils.PATH_SYMBOL, ab);
            // The tests folder may not exist yet, and CreateDirectory does nothing when it already
            // does.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The wrapper names the single asset view and types it GameObject, and the argument
            // adds the other members; for example "name": "Slogen" gives a GameObject named
            // Slogen.
            File.WriteAllText(path, "{\"assets\": {\"view\": {\"type\": \"GameObject\", " + view + "}}}");
            Load(ab);
            // Instantiate returns a copy, so a test can change or destroy it without touching the
            // asset AssetBundlesManager holds.
            return Object.Instantiate(Singletons<AssetBundlesManager>.Instance.GetAsset<GameObject>(ab, "view"));
        }

        /// <summary>
        /// Runs a custom yield instruction as a coroutine and sets Done once the coroutine gets
        /// past it, which shows Unity stopped waiting on it.
        /// </summary>
        class Waiter : MonoBehaviour
        {
            public bool Done;
            public IEnumerator Wait(CustomYieldInstruction wait) { yield return wait; Done = true; }
        }

        [Fact]
        public void TheSloganFadesInOverItsStayThenLoadsTheNextSceneOnceAndUnloadsItsOwn()
        {
            int loads = 0;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => loads++;
            SceneManager.sceneLoaded += onLoaded;
            var slogan = Make("\"name\": \"Slogen\", \"components\": [{\"type\": \"Jalnera.Game.Slogen\", \"fields\": {\"m_StayTime\": 2, \"m_Slogens\": [{\"link\": \"a\"}]}}], " +
                "\"children\": [{\"name\": \"a\", \"components\": [{\"type\": \"UnityEngine.UI.Image\", \"fields\": {\"m_Color\": {\"r\": 1, \"g\": 1, \"b\": 1, \"a\": 0}}}]}]");
            var image = slogan.GetComponentInChildren<Image>();
            // After one frame the fade has begun but the image is still nearly transparent, with
            // alpha between 0.001 and 0.1.
            Engine.Frame();
            Assert.InRange(image.color.a, 0.001f, 0.1f);
            // Twenty frames later alpha is past half but not yet full, so the fade is still
            // running.
            Engine.RunFrames(20);
            Assert.InRange(image.color.a, 0.5f, 0.999f);
            // Unity's overloaded == reports a destroyed object as null, so this waits up to 45
            // frames for the slogan to be destroyed.
            Assert.True(Engine.RunUntil(() => slogan == null, 45));
            Assert.Equal(1f, image.color.a);
            // The extra frames give any second load time to show up, so a count of exactly one
            // shows the next scene loads only once.
            Engine.RunFrames(5);
            SceneManager.sceneLoaded -= onLoaded;
            Assert.Equal(1, loads);
            // Only scene 1 is left loaded, so the slogan's own scene was unloaded.
            Assert.Equal(new[] { 1 }, SceneManager.LoadedScenes);
        }

        [Fact]
        public void ThePlayerStartsWithTheSloganWhoseSceneLoadsTheLauncherThenShowsTheMainScreen()
        {
            string output = App.Play();
            // The upper bound is the index of the launcher line, so the additive load must come
            // before it. If the load line is missing, IndexOf gives -1, which is below 0 and fails
            // the check.
            Assert.InRange(output.IndexOf("SceneManager.LoadScene: 1 (Additive)"), 0, output.IndexOf("log: Game launcher started."));
            // The dump must show MainestPage with m_Topics on the next line, indented two spaces.
            Assert.Contains("\nMainestPage\n  m_Topics\n", output);
        }

        [Fact]
        public void APracticeItemShowsItsWordDownloadsWithProgressThenEntersTheHomework()
        {
            // Both the page and its one item child are given only by component type name.
            var page = Make("\"name\": \"Practice\", \"components\": [\"Jalnera.Game.PracticeAfterClassPage\"], " +
                "\"children\": [{\"name\": \"item\", \"components\": [\"Jalnera.Game.PracticeAfterClassItem\"]}]").GetComponent<PracticeAfterClassPage>();
            var item = page.GetComponentInChildren<PracticeAfterClassItem>();
            // The word_1 bundle is loaded before Init(1, page) runs.
            Load("word_1/word_1.ab");
            item.Init(1, page);
            Engine.Frame();
            // One frame after Init the letter image is 120 by 160 and the icon 200 by 200, and the
            // progress panel stays hidden until a download starts.
            Assert.Equal(new Vector2(120, 160), item.letterImg.rectTransform.sizeDelta);
            Assert.Equal(new Vector2(200, 200), item.iconImage.rectTransform.sizeDelta);
            Assert.False(item.progressPlane.activeSelf);

            // The click shows the panel in the same call, with the download label and a fill of 0.
            item.download_button.onClick.Invoke();
            Assert.True(item.progressPlane.activeSelf);
            Assert.Equal(("下载中", 0f), (item.download_Text.text, item.downloadProgress.fillAmount));
            // Progress reaches 1 within 5 frames, the fill matches it, and the homework bundle for
            // id 1 is written to the writable folder. The panel then hides within 12 more frames.
            Assert.True(Engine.RunUntil(() => item.Progress == 1f, 5));
            Assert.Equal(1f, item.downloadProgress.fillAmount);
            Assert.True(File.Exists(StringUtils.ResourceReadWritePath(StringUtils.PATH_SYMBOL, "homework/homework_1.ab")));
            Assert.True(Engine.RunUntil(() => !item.progressPlane.activeSelf, 12));

            // Entering the homework hides the page within 10 frames and leaves homework_1
            // registered with AssetBundlesManager, whose GetAB takes the name by ref.
            item.enterHomework_button.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => !page.gameObject.activeSelf, 10));
            string homework = "homework/homework_1.ab";
            Assert.NotNull(Singletons<AssetBundlesManager>.Instance.GetAB(ref homework));
            Object.Destroy(page.gameObject);
        }

        [Fact]
        public void TweenWaitsEndWhenTheTweenCompletesStartsLoopsReachesItsPositionIsKilledOrRewinds()
        {
            var target = new GameObject("tweened").transform;
            Tween completing = target.DOScale(2f, 0.5f), killed = target.DOScale(2f, 0.5f).SetLoops(-1);
            Tween looping = target.DOScale(2f, 0.2f).SetLoops(3), delayed = target.DOScale(2f, 0.5f).SetDelay(0.3f), rewound = target.DOScale(2f, 1f);
            var completion = new DOTweenCYInstruction.WaitForCompletion(completing);
            var position = new DOTweenCYInstruction.WaitForPosition(rewound, 0.3f);
            var start = new DOTweenCYInstruction.WaitForStart(delayed);
            var loops = new DOTweenCYInstruction.WaitForElapsedLoops(looping, 2);
            var kill = new DOTweenCYInstruction.WaitForKill(killed);
            var rewind = new DOTweenCYInstruction.WaitForRewind(rewound);
            var waiter = target.gameObject.AddComponent<Waiter>();
            waiter.StartCoroutine(waiter.Wait(completion));
            // All six instructions are waiting before any frame has run.
            Assert.All(new CustomYieldInstruction[] { completion, position, start, loops, kill, rewind }, wait => Assert.True(wait.keepWaiting));

            bool Ends(CustomYieldInstruction wait, int frames) => Engine.RunUntil(() => !wait.keepWaiting, frames);
            // Frame budgets add up because each Ends call goes on from where the last stopped. The
            // position 0.3 comes within 10 frames, then the 0.3 s delay ends, then two 0.2 s loops
            // pass. The 0.5 s tween is still running after that and finishes within 3 more frames.
            Assert.True(Ends(position, 10));
            Assert.True(Ends(start, 2));
            Assert.True(Ends(loops, 6));
            Assert.True(completion.keepWaiting);
            Assert.True(Ends(completion, 3));
            // One more frame lets the coroutine get past its yield before Done is checked.
            Engine.Frame();
            Assert.True(waiter.Done);
            // The endless tween and the unfinished one keep their instructions waiting until acted
            // on. Kill and Rewind end those waits at once, with no further frame.
            Assert.True(kill.keepWaiting && rewind.keepWaiting);
            killed.Kill();
            rewound.Rewind();
            Assert.False(kill.keepWaiting || rewind.keepWaiting);
            Object.Destroy(target.gameObject);
        }
    }
}
