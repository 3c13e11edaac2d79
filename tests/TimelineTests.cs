/*
 * Tests PlayableAssitantDirector and its timeline parts: labels and variables, time and speed
 * control, fetching child directors from control tracks, Delayer clips that pause playback, and
 * function blocks that exit or send a notice. Each test starts the app and gets a root GameObject
 * that Dispose destroys, along with the directors and blocks the tests place under it. Make builds
 * a TimelineAsset in memory with a label track, an optional delayer clip and a variable asset. It
 * attaches the timeline to a new director under the root, then runs one frame before any check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalnera.Commons;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Jalnera.Timeline;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class TimelineTests : IDisposable
    {
        /// <summary>
        /// Parent of the directors and blocks a test creates, so Dispose removes them in one call.
        /// </summary>
        readonly GameObject mRoot;

        public TimelineTests() { App.Start(); mRoot = new GameObject("TimelineTests"); }

        /// <summary>
        /// DestroyImmediate removes the objects at once rather than at the end of a frame, so they
        /// are gone before the next test's constructor runs.
        /// </summary>
        public void Dispose() { Object.DestroyImmediate(mRoot); }

        /// <summary>Sets a serialized field as the inspector does.</summary>
        static void Serialize(object target, string field, object value)
        {
            // The walk goes up through base types because DeclaredOnly finds a private field only
            // on the type that declares it. Every level with a field of that name is set, and a
            // name found nowhere is ignored through the null-conditional call.
            for (var t = target.GetType(); t != null; t = t.BaseType)
                t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(target, value);
        }

        /// <summary>
        /// Only records the action name it was started with, so the test can check Startup and the
        /// exit event of FuncBlockBase.
        /// </summary>
        class TestBlock : FuncBlockBase
        {
            public string Action;
            public override void Startup(string actionName, ValueObject[] paramList = null) { Action = actionName; }
        }

        /// <summary>A timeline with labels intro (0 s) and quiz (2 s), the variables score, speed and
        /// done, and, when set up, a delayer clip from 1 s to 2 s; Start has run.</summary>
        PlayableAssitantDirector Make(Action<Delayer> setUpDelayer = null)
        {
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var labels = timeline.CreateTrack<TimelineLabelTrack>("Labels");
            // Each label is a default clip on the label track, named through displayName and
            // placed at its start: intro at 0 and quiz at 2.
            foreach (var (label, start) in new[] { ("intro", 0.0), ("quiz", 2.0) })
            {
                var clip = labels.CreateDefaultClip();
                clip.displayName = label;
                clip.start = start;
            }
            if (setUpDelayer != null)
            {
                var clip = timeline.CreateTrack<PlayableTrack>("Delays").CreateClip<Delayer>();
                // Start and duration of 1 put the delayer from 1 s to 2 s. The callback then sets
                // up the clip's Delayer asset.
                clip.start = clip.duration = 1;
                setUpDelayer((Delayer)clip.asset);
            }
            var vars = ScriptableObject.CreateInstance<PlayableVarAsset>();
            // There is one variable of each type, and they start at 0, 0 and False, as the old
            // values in the change records show.
            vars.PlayableVars = new List<PlayableVar> { new PlayableVar { name = "score", type = PlayableVarType.Int },
                new PlayableVar { name = "speed", type = PlayableVarType.Float }, new PlayableVar { name = "done", type = PlayableVarType.Bool } };
            var assistant = new GameObject("Director").AddComponent<PlayableAssitantDirector>();
            assistant.transform.SetParent(mRoot.transform, false);
            assistant.Director.playableAsset = timeline;
            // The variable asset field is private, so it is set by reflection.
            Serialize(assistant, "m_PlayableVarAsset", vars);
            // Unity runs Start before a component's first update, so one frame has to pass before
            // the director is used.
            Engine.Frame();
            return assistant;
        }

        [Fact]
        public void TheHelperKnowsItsLabelsSetsVariablesAndPlays()
        {
            var assistant = Make();
            var director = assistant.Director;
            // Labels come back in track order with their start times, and an unknown label is
            // reported absent.
            Assert.Equal(new[] { "intro", "quiz" }, assistant.GetLabelNames());
            Assert.Equal(2.0, assistant.LabelTimeOf("quiz"));
            Assert.False(assistant.HasLabel("outro"));

            var changes = new List<string>();
            // Invariant formatting keeps 0.5 from printing as 0,5 under cultures that use a comma.
            void Note(string key, object value, object old) => changes.Add(FormattableString.Invariant($"{key}:{value}:{old}"));
            assistant.onIntValueChange.AddListener((k, v, old) => Note(k, v, old));
            assistant.onFloatValueChange.AddListener((k, v, old) => Note(k, v, old));
            assistant.onBoolValueChange.AddListener((k, v, old) => Note(k, v, old));
            // Setting score to the same value a second time raises no event, and SetIntValue on
            // the bool done is ignored. So only three changes are recorded, and done's old value
            // is still False.
            assistant.SetIntValue("score", 3);
            assistant.SetIntValue("score", 3);
            assistant.SetIntValue("done", 1);
            assistant.SetFloatValue("speed", 0.5f);
            assistant.SetBoolValue("done", true);
            Assert.Equal(new[] { "score:3:0", "speed:0.5:0", "done:True:False" }, changes);
            Assert.Equal(3, assistant.GetPlayableVar("score").intValue);

            assistant.SetTime("quiz");
            // An unknown label leaves the time at quiz, 2.0.
            assistant.SetTime("outro");
            Assert.Equal(2.0, director.time);
            // These checks assume 30 frames make 1 s. Playing moves time from 2 to 3, pausing
            // holds it, and after Resume at root speed 2 another 15 frames reach 4.
            assistant.Play();
            Assert.Equal(PlayState.Playing, director.state);
            Engine.RunFrames(30);
            Assert.Equal(3.0, director.time, 3);
            assistant.Pause();
            Engine.RunFrames(30);
            Assert.Equal(3.0, director.time, 3);
            assistant.Resume();
            assistant.SetRootSpeed(2);
            Engine.RunFrames(15);
            Assert.Equal(4.0, director.time, 3);
            // Stop leaves the director paused and back at time 0.
            assistant.Stop();
            Assert.Equal(PlayState.Paused, director.state);
            Assert.Equal(0.0, director.time);
        }

        [Fact]
        public void AControlTrackClipWithoutAnAssetIsSkippedWhenTheChildDirectorsAreFetched()
        {
            var assistant = Make();
            var child = new GameObject("Child").AddComponent<PlayableDirector>();
            child.transform.SetParent(mRoot.transform, false);
            var track = ((TimelineAsset)assistant.Director.playableAsset).CreateTrack<ControlTrack>("Children");
            // A default clip with no source object sits next to one whose source is the child's
            // GameObject. Only the child is fetched, so the empty clip is skipped.
            track.CreateDefaultClip();
            ((ControlPlayableAsset)track.CreateClip<ControlPlayableAsset>().asset).sourceGameObject.defaultValue = child.gameObject;
            assistant.FetchChildrenTimelineAssets();
            // The fetched directors are kept in a private list, read here by reflection.
            var children = (List<PlayableDirector>)typeof(PlayableAssitantDirector).GetField("m_ChildrenDirectors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(assistant);
            Assert.Equal(new[] { child }, children);
        }

        [Fact]
        public void ADelayerPausesTheTimelineForItsTimeOrUntilItsConditionsHold()
        {
            // The delay is serialized as the text 1 inside a SerializableParam.
            var timed = Make(d => Serialize(d, "m_DelayTime", new SerializableParam { value = "1" }));
            timed.Play();
            // Playback pauses on reaching the clip at 1 s. It stays paused for 28 frames and plays
            // again on the next one, about 30 frames or 1 s. Then 30 more frames take it to 2 s.
            Assert.True(Engine.RunUntil(() => timed.Director.state == PlayState.Paused, 40));
            Assert.Equal(1.0, timed.Director.time, 3);
            Assert.False(Engine.RunUntil(() => timed.Director.state == PlayState.Playing, 28));
            Assert.True(Engine.RunUntil(() => timed.Director.state == PlayState.Playing, 1));
            Engine.RunFrames(30);
            Assert.Equal(2.0, timed.Director.time, 3);
            Object.DestroyImmediate(timed.gameObject);

            var waiting = Make(d =>
            {
                // In condition mode the delayer waits for done to be true. The timeline stays
                // paused through 90 frames and plays one frame after SetBoolValue.
                Serialize(d, "m_ClearMode", DelayerClearMode.Cond);
                d.Conds.Add(new PlayableCond { name = "done", boolValue = true });
            });
            waiting.Play();
            Assert.True(Engine.RunUntil(() => waiting.Director.state == PlayState.Paused, 40));
            Engine.RunFrames(90);
            Assert.Equal(PlayState.Paused, waiting.Director.state);
            waiting.SetBoolValue("done", true);
            Engine.Frame();
            Assert.Equal(PlayState.Playing, waiting.Director.state);
        }

        [Fact]
        public void BlocksStartExitAndSendTheirActionAsANotice()
        {
            var block = mRoot.AddComponent<TestBlock>();
            int exits = 0;
            // onExit is a non-public property, so it is read by reflection to count exits.
            var onExit = (FuncBlockEvent)typeof(FuncBlockBase).GetProperty("onExit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(block);
            onExit.AddListener(() => exits++);
            block.Startup("jump");
            block.Exit();
            Assert.Equal(("jump", 1), (block.Action, exits));

            var sender = mRoot.AddComponent<NoticeSenderBlock>();
            // The notice id goes into the block's private field. The handler for that id captures
            // the notice's name, source block, action and parameters.
            Serialize(sender, "m_NoticeName", 99001);
            var args = new[] { new ValueObject(2) };
            object got = null;
            NoticeDelegate onNotice = (ref INotice n) => { var b = (PlayableFuncBlockNotice)n; got = (b.Name, b.Source, b.ActionName, b.ParamList); };
            Singletons<NoticeManager>.Instance.Register(99001, onNotice);
            // The handler is unregistered right after Startup and got is still set, so the notice
            // is delivered during Startup itself.
            sender.Startup("cheer", args);
            Singletons<NoticeManager>.Instance.Unregister(99001, onNotice);
            // Tuple equality compares the array by reference, so the notice must carry the same
            // args array and the sender block itself.
            Assert.Equal((99001, (IPlayableFuncBlock)sender, "cheer", args), got);
        }
    }
}
