/*
 * Tests the asset-loading layer. AssetsLoader is checked against local files and against a
 * loopback HTTP listener whose path prefix chooses the status code. DependencesLoader and
 * DependencesCreater are checked against the bundle manifest, including a cyclic manifest loaded
 * from test data. SimpleLoader's queue and single queue units are also covered. The Load helper
 * registers one handler for notices -1008 and -1009 and takes a pooled loader. It starts the load
 * with a responder, runs ten frames, and unregisters the handler. Its event list records notices
 * and responder calls in the order they happen, so the tests can assert both outcome and ordering.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>An HTTP listener on 127.0.0.1 that answers each path with a fixed status and counts hits.</summary>
    sealed class LocalListener : System.IDisposable
    {
        readonly HttpListener mListener = new HttpListener();
        /// <summary>
        /// Request counts keyed by path without slashes. Writes are under a lock because
        /// HttpListener's async callbacks run on pool threads.
        /// </summary>
        public readonly Dictionary<string, int> Hits = new Dictionary<string, int>();
        public string Url { get; }

        public LocalListener()
        {
            // Binding port 0 lets the OS choose a free loopback port. The probe is stopped and
            // that port is reused for the HTTP prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // Starts the first asynchronous wait. Each callback re-arms it, so the listener
            // answers one request after another until it is disposed.
            mListener.BeginGetContext(OnContext, null);
        }

        void OnContext(System.IAsyncResult result)
        {
            // Returns at once for callbacks that arrive after Dispose has stopped the listener, so
            // EndGetContext is not called on a stopped listener.
            if (!mListener.IsListening) return;
            var context = mListener.EndGetContext(result);
            // Re-arming before handling lets the next request be accepted while this one is
            // written.
            mListener.BeginGetContext(OnContext, null);
            string path = context.Request.Url.AbsolutePath.Trim('/');
            lock (Hits) Hits[path] = Hits.TryGetValue(path, out var n) ? n + 1 : 1;
            // The status is the text before the first underscore, so "404_missing" answers 404 and
            // "200_ok" answers 200.
            context.Response.StatusCode = int.Parse(path.Split('_')[0]);
            var body = System.Text.Encoding.UTF8.GetBytes("body of " + path);
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose() { mListener.Stop(); }
    }

    /// <summary>An AssetsLoader that shows the request it built.</summary>
    class RequesterLoader : AssetsLoader
    {
        /// <summary>
        /// Exposes the loader's protected request so a test can read the texture straight from it.
        /// </summary>
        public UnityEngine.Networking.UnityWebRequest Requester => mRequester;
    }

    public class LoaderTests
    {
        public LoaderTests() { App.Start(); }

        /// <summary>Loads the url with a pooled loader; what reached the responder and the notices.</summary>
        static (AssetsLoader loader, List<string> events) Load(string url, AssetsLoader.AssetsLoaderType type = AssetsLoader.AssetsLoaderType.ASSET_BUNDLE)
        {
            var events = new List<string>();
            NoticeDelegate onLoaded = (ref INotice n) => events.Add("notice " + n.Name);
            // The tests expect -1008 before a successful responder call and -1009 before a failed
            // one.
            NoticeManager.Instance.Register(-1008, onLoaded);
            NoticeManager.Instance.Register(-1009, onLoaded);
            var loader = Pooling<AssetsLoader>.From();
            loader.Reinit(url, type);
            loader.Load(new AssetsLoaderResponder(l => events.Add("success"), l => events.Add("failed")));
            // Loading runs inside engine frames. Ten frames is the budget every caller assumes for
            // one load to finish, including its retries.
            Engine.RunFrames(10);
            NoticeManager.Instance.Unregister(-1008, onLoaded);
            NoticeManager.Instance.Unregister(-1009, onLoaded);
            return (loader, events);
        }

        [Fact]
        public void AssetsLoaderReadsBundlesAndBytesFromFiles()
        {
            // A bundle load is expected to fire the notice before the responder. It leaves
            // DonwloadData null and exposes the bundle through Assets.
            var (bundle, events) = Load(Application.streamingAssetsPath + "/ui/ui_icons.ab");
            Assert.Equal(new[] { "notice -1008", "success" }, events);
            Assert.IsType<Sprite>(bundle.Assets.LoadAsset("icon_star"));
            Assert.Null(bundle.DonwloadData);

            // Type NONE with a file URL yields the raw bytes, byte for byte equal to the file.
            var (raw, _) = Load("file://" + Application.streamingAssetsPath + "/ui/ui_icons.ab", AssetsLoader.AssetsLoaderType.NONE);
            Assert.Equal(File.ReadAllBytes(Application.streamingAssetsPath + "/ui/ui_icons.ab"), raw.DonwloadData);

            var (missing, failed) = Load(Application.streamingAssetsPath + "/ui/none.ab");
            Assert.Equal(new[] { "notice -1009", "failed" }, failed);
            Assert.Null(missing.Assets);

            // Uses the string overload of Load with no responder. Only the request's texture
            // content is checked.
            var texture = new RequesterLoader();
            texture.Reinit(Application.streamingAssetsPath + "/ui/ui_icons.ab", AssetsLoader.AssetsLoaderType.TEXTURE);
            texture.Load(string.Empty);
            Engine.RunFrames(5);
            Assert.Equal("ui_icons", UnityEngine.Networking.DownloadHandlerTexture.GetContent(texture.Requester)?.name);
        }

        [Fact]
        public void AssetsLoaderFailsAtOnceOnErrorsAndRetriesOtherAnswers()
        {
            using (var listener = new LocalListener())
            {
                var (ok, okEvents) = Load(listener.Url + "200_ok", AssetsLoader.AssetsLoaderType.NONE);
                Assert.Equal(new[] { "notice -1008", "success" }, okEvents);
                Assert.Equal("body of 200_ok", System.Text.Encoding.UTF8.GetString(ok.DonwloadData));

                // A 404 fails after a single hit, so error statuses are not retried.
                var (_, notFound) = Load(listener.Url + "404_missing", AssetsLoader.AssetsLoaderType.NONE);
                Assert.Equal(new[] { "notice -1009", "failed" }, notFound);
                Assert.Equal(1, listener.Hits["404_missing"]);

                // A 204 is retried until retryMax hits, then reported as a failure.
                var (_, noContent) = Load(listener.Url + "204_empty", AssetsLoader.AssetsLoaderType.NONE);
                Assert.Equal(new[] { "notice -1009", "failed" }, noContent);
                Assert.Equal(AssetsLoader.retryMax, listener.Hits["204_empty"]);
            }
            // An empty URL produces no notice and no responder call, and the loader never reports
            // done.
            var (empty, nothing) = Load("");
            Assert.Empty(nothing);
            Assert.False(empty.IsDone);
        }

        [Fact]
        public void DependencesLoaderLoadsDependenciesFirstAndUnloadsThem()
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            var names = new List<string> { "ui/ui_icons.ab", "ui/ui_buttons.ab", "ui/ui_mainest_page.ab" };
            // Unloading the three bundles first makes the load start from nothing, so
            // LoadedABNames shows every bundle it loaded.
            manager.UnloadABList(ref names);
            var dependences = new DependencesLoader();
            int loaded = 0;
            dependences.Load("ui/ui_mainest_page.ab", l => loaded++);
            Engine.RunFrames(10);
            Assert.Equal(1, loaded);
            // Dependencies come first in manifest order, then the requested bundle, and the
            // callback runs once.
            Assert.Equal(new[] { "ui/ui_buttons.ab", "ui/ui_icons.ab", "ui/ui_mainest_page.ab" }, dependences.LoadedABNames);
            string name = "ui/ui_icons.ab";
            Assert.NotNull(manager.GetAB(ref name));
            // Unload also releases dependency bundles held by the manager.
            dependences.Unload();
            Assert.Null(manager.GetAB(ref name));

            var disposedWhenLoaded = new DependencesLoader();
            // Disposing from inside the completion callback must not throw. The dependency bundle
            // is still loaded afterwards.
            disposedWhenLoaded.Load("ui/ui_mainest_page.ab", l => disposedWhenLoaded.Dispose());
            Assert.DoesNotContain("Exception", App.Output(() => Engine.RunFrames(10)));
            Assert.NotNull(manager.GetAB(ref name));
        }

        [Fact]
        public void DependencesCreaterListsEachNameOnceAndEndsOnACycle()
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            var list = new List<string>();
            new DependencesCreater(list).AddDependencies("ui/ui_mainest_page.ab");
            // Only the dependencies are listed, not the requested bundle itself.
            Assert.Equal(new[] { "ui/ui_buttons.ab", "ui/ui_icons.ab" }, list);

            // The shipped manifest is swapped for a cyclic one and restored in finally, so later
            // tests see the real dependencies.
            var shipped = manager.ABManifest;
            var (cycle, _) = Load(Path.Combine(System.AppContext.BaseDirectory, "data", "cycle_manifest"));
            manager.ABManifest = cycle.Assets.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            try
            {
                int added = 0;
                list = new List<string>();
                new DependencesCreater(list, () => added++).AddDependencies("a/a.ab");
                // With a cycle through a, each name is added once: b, then c, then a itself at the
                // end. The callback counts 3 additions.
                Assert.Equal(new[] { "b/b.ab", "c/c.ab", "a/a.ab" }, list);
                Assert.Equal(3, added);
            }
            finally { manager.ABManifest = shipped; }
        }

        [Fact]
        public void SimpleLoaderRunsItsQueueToOneOnLoaded()
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            var names = new List<string> { "ui/ui_icons.ab", "ui/ui_buttons.ab" };
            manager.UnloadABList(ref names);
            var loaded = new List<SimpleLoader>();
            var loader = SimpleLoader.GetSimpleLoaderWithResItems(new[]
            {
                new SimpleLoaderResItem(1, "ui/ui_icons.ab"),
                new SimpleLoaderResItem(1, "ui/ui_buttons.ab"),
            }, loaded.Add, false, true);
            // Both items are queued before any frame runs, and the queue is empty once the single
            // onLoaded has fired.
            Assert.Equal(2, loader.Assets.QueueSize);
            Engine.RunFrames(10);
            Assert.Equal(new[] { loader }, loaded);
            Assert.Equal(0, loader.Assets.QueueSize);
            Assert.Equal(names, loader.LoadedABNames);

            // Adding an update for a loaded bundle fires onLoaded again with the same loader.
            loader.AddABUpdate("ui/ui_icons.ab");
            Engine.RunFrames(5);
            Assert.Equal(2, loaded.Count);
        }

        [Fact]
        public void QueueUnitsMoveTheQueueOn()
        {
            var moved = new List<IQueueExecuter>();
            bool completed = false;
            // With the engine's frame step, 14 frames fall short of 0.5 s and 16 reach it. Only
            // then do completion and OnNextUnit fire.
            var timer = new TimerQueueItem(0.5f, () => completed = true) { OnNextUnit = moved.Add };
            timer.Commit();
            Engine.RunFrames(14);
            Assert.Empty(moved);
            Engine.RunFrames(2);
            Assert.True(completed);
            Assert.Equal(new IQueueExecuter[] { timer }, moved);

            // A committed executer hands itself to OnNextUnit at once, and QueueNext does so
            // again.
            var executer = new SimpleLoaderAssetExecuter(null) { OnNextUnit = moved.Add };
            executer.Commit();
            Assert.Single(moved);
            executer.QueueNext();
            Assert.Same(executer, moved[1]);

            var finished = new List<AssetsLoader>();
            string file = Path.Combine(Path.GetTempPath(), "game-tests-written-" + System.Guid.NewGuid());
            // The checker waits for the temp file. For 40 frames without the file, nothing moves.
            // After the file is written, the executer moves on a third time and the finish
            // callback runs once.
            new FileWriteFinishChecker { FileDir = file }.StartCheck(executer, null, finished.Add);
            Engine.RunFrames(40);
            Assert.Equal(2, moved.Count);
            Assert.Empty(finished);
            File.WriteAllText(file, "written");
            Engine.RunFrames(40);
            File.Delete(file);
            Assert.Same(executer, moved[2]);
            Assert.Single(finished);
        }
    }
}
