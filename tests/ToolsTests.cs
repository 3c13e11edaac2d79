/*
 * Tests utility types: the frame-driven FramesTimer, TimeUpdater and Tween, the pooled
 * ObjectArray, StringIntValueList with its floor, Tester's registered formats, and the string and
 * list extension helpers. Timed checks count frames through Engine and assume 30 frames make one
 * second of game time. App.Start runs before each test.
 */
using System.Collections.Generic;
using Jalnera.Framework.Tools;
using TableView;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ToolsTests
    {
        public ToolsTests() { App.Start(); }

        [Fact]
        public void FramesTimerCountsDownReportsProgressAndRepeats()
        {
            var progress = new List<float>();
            int finished = 0;
            // This is a 1 s timer with a repeat count of 2 and 0.5 as its third argument. Progress
            // counts down: 1 is reported at Start itself, 0 at the end, and 0.5 on the way.
            var timer = new FramesTimer(1f, 2);
            timer.Start(() => finished++, progress.Add, 0.5f);
            Assert.Equal(1f, progress[0]);
            // After 30 frames, one of the two rounds, nothing has finished, and 30 paused frames
            // change nothing. After GoOn, 30 more frames end the second round, and finish is
            // called once, after both rounds rather than after each.
            Engine.RunFrames(30);
            Assert.False(timer.IsTimeEnd);
            Assert.Equal(0, finished);
            timer.Pause();
            Engine.RunFrames(30);
            Assert.Equal(0, finished);
            timer.GoOn();
            Engine.RunFrames(30);
            Assert.Equal(1, finished);
            Assert.True(timer.IsTimeEnd);
            Assert.Equal(0f, progress[progress.Count - 1]);
            Assert.Contains(0.5f, progress);

            // A repeat count of 0 never ends on its own. A 0.1 s timer fires every 3 frames, ten
            // times in 30 frames, until Stop halts it.
            var endless = new FramesTimer(0.1f, 0);
            int loops = 0;
            endless.Start(() => loops++);
            Engine.RunFrames(30);
            Assert.Equal(10, loops);
            endless.Stop();
            Engine.RunFrames(30);
            Assert.Equal(10, loops);
        }

        [Fact]
        public void TimeUpdaterReportsRatioAndCompletion()
        {
            var updater = new TimeUpdater { TotalTime = 1f };
            // TimeUpdater is only updated by this GameUpdater callback, which the test removes at
            // the end. Half the second gives a ratio near 0.5, and completion comes within 17 more
            // frames.
            System.Action<int> tick = t => updater.Update();
            GameUpdater.Instance.Add(tick);
            updater.Start();
            Engine.RunFrames(15);
            Assert.InRange(updater.TimeRatio, 0.49f, 0.51f);
            Assert.False(updater.IsCompleted);
            Assert.True(Engine.RunUntil(() => updater.IsCompleted, 17));
            GameUpdater.Instance.Remove(tick);
        }

        [Fact]
        public void TweenEasesAfterItsDelayThenCompletes()
        {
            var values = new List<float>();
            bool completed = false;
            // The 0.5 s delay covers the first 15 frames with no values. At 30 frames it is
            // half-way through its 1 s, and EaseInQuad gives 0.5 squared, about 0.25. It completes
            // 16 frames later with the value 1, and no values follow.
            Tween.Create(null).StartTween(values.Add, 1f).SetDelay(0.5f).SetEase(EaseType.EaseInQuad).SetOnComplete(() => completed = true);
            Engine.RunFrames(15);
            Assert.Empty(values);
            Engine.RunFrames(15);
            Assert.InRange(values[values.Count - 1], 0.2f, 0.3f);
            Assert.False(completed);
            Engine.RunFrames(16);
            Assert.True(completed);
            Assert.Equal(1f, values[values.Count - 1]);
            int count = values.Count;
            Engine.RunFrames(5);
            Assert.Equal(count, values.Count);
        }

        [Fact]
        public void CancelTweenStopsWithOrWithoutItsCallback()
        {
            int updates = 0, completes = 0;
            // Each tween updates once in its single frame and never after it is cancelled, which
            // gives 2 updates. Only the cancel passed true runs its completion callback, which
            // gives 1.
            var silent = Tween.Create(null);
            silent.StartTween(v => updates++, 1f).SetOnComplete(() => completes++);
            Engine.Frame();
            Tween.CancelTween(silent);
            var loud = Tween.Create(null);
            loud.StartTween(v => updates++, 1f).SetOnComplete(() => completes++);
            Engine.Frame();
            Tween.CancelTween(loud, true);
            Engine.RunFrames(40);
            Assert.Equal(2, updates);
            Assert.Equal(1, completes);
        }

        [Fact]
        public void ObjectArrayKeepsItsElementsInOrder()
        {
            // After the adds and the insert the contents are a, b, c: three elements, with b at
            // index 1.
            var array = new ObjectArray(4);
            array.Add("a");
            array.Add(null);
            array.Add("c");
            array.Insert("b", 1);
            Assert.Equal(3, array.ElementLength);
            Assert.Equal("b", array[1]);
            Assert.Equal("c", array.Pop());
            Assert.Equal("a", array.Shift());
            Assert.Equal(1, array.ElementLength);
            // Writing slot 3 stretches ElementLength to 4, leaving gaps at 1 and 2. Copy drops the
            // gaps and keeps b and d, and Add on the full capacity-4 array leaves the length at 4.
            array[3] = "d";
            Assert.Equal(4, array.ElementLength);
            var copy = array.Copy();
            Assert.Equal(new object[] { "b", "d" }, new[] { copy[0], copy[1] });
            Assert.Equal(2, copy.ElementLength);
            array.Add("full");
            Assert.Equal(4, array.ElementLength);
        }

        [Fact]
        public void ObjectArrayBuffersAreClearedAndReusedThroughTheHeap()
        {
            // Dispose hands the buffer back, and the next array of the same capacity reuses it
            // with its slots cleared. A third array gets a different buffer because the pooled one
            // is in use.
            var first = new ObjectArray(7);
            first.Add("x");
            var buffer = first.GetArray();
            first.Dispose();
            var second = new ObjectArray(7);
            Assert.Same(buffer, second.GetArray());
            Assert.Null(second[0]);
            Assert.NotSame(buffer, new ObjectArray(7).GetArray());
        }

        [Fact]
        public void StringIntValueListDropsEntriesAtTheFloor()
        {
            var list = new StringIntValueList();
            // Change adds the delta and returns the new count, and the key is removed when the
            // count reaches 0. The call with 0, 5, true, 5 returns 5 but stores nothing, so the
            // list stays empty.
            Assert.Equal(2, list.Change("apple", 2));
            Assert.Equal(1, list.Change("apple", -1));
            Assert.True(list.IsContainsKey("apple"));
            Assert.Equal(0, list.Change("apple", -1));
            Assert.False(list.IsContainsKey("apple"));
            Assert.Equal(5, list.Change("pear", 0, 5, true, 5));
            Assert.Equal(0, list.Size);
        }

        [Fact]
        public void TesterPrintsRegisteredFormats()
        {
            // LOG3 is a format registered on TesterUI, and it is filled with the name. The id 99
            // prints its arguments joined by a space. The call with false prints nothing.
            string output = App.Output(() =>
            {
                Tester.Instance.Log(TesterUI.Instance, TesterUI.LOG3, "MainestPage");
                Tester.Instance.Log(TesterIOC.Instance, 99, "unregistered", "id");
                Tester.Instance.Log(-1, false, "not shown");
            });
            // Carriage returns are removed so the check holds under either line ending.
            Assert.Equal("error: UI reference is null, ui name is MainestPage\nunregistered id\n", output.Replace("\r", ""));
        }

        [Fact]
        public void StringHelpersParseAndBuildPaths()
        {
            Assert.Equal(42, "42".ParseInt());
            // Text that is not a whole number, and null, both parse to 0.
            Assert.Equal(0, "4x".ParseInt());
            Assert.Equal(0, ((string)null).ParseInt());
            Assert.Equal(Application.streamingAssetsPath + "/ab/ui.ab", StringUtils.ResourceReadOnlyPath("/ab/", "ui.ab"));
            // Passing true adds a file:/ prefix before the persistent data path.
            Assert.Equal("file:/" + Application.persistentDataPath + "/v.txt", StringUtils.ResourceReadWritePath("/", "v.txt", true));
            Assert.Equal("a-b-c", "a".Append("-b", "-c"));
        }

        [Fact]
        public void ListHelpersWorkAtBothEnds()
        {
            var list = new List<string> { "a", "b", "c", "d" };
            // Splice removes up to count items from the index and returns them. From index 3 of a,
            // d, e, f only f is left to take.
            Assert.Equal(new[] { "b", "c" }, list.Splice(1, 2));
            Assert.Equal(new[] { "a", "d" }, list);
            list.AddRange(new[] { "e", "f" });
            Assert.Equal(new[] { "f" }, list.Splice(3, 3));
            // Unshift puts z at the front and returns it, and UniqueAdd of z adds nothing. So Pop
            // takes e and leaves z, d.
            Assert.Equal("a", list.Shift());
            Assert.Equal("z", list.Unshift("z"));
            list.UniqueAdd("z");
            Assert.Equal("e", list.Pop());
            Assert.Equal(new[] { "z", "d" }, list);
            // Pop on an empty list and Splice on an empty list both give null.
            Assert.Null(new List<string>().Pop());
            Assert.Null(new List<int>().Splice(0, 1));
        }
    }
}
