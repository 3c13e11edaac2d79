/*
 * Checks the IOC layer that the framework rests on: containers and their start order, resolving
 * and storing by alias, named appoint handlers, var arguments, notice handlers and commands.
 * TestContainer logs each stage of its life to a list the test shares; its subclasses add a
 * priority, or register a command sender once finished. Each test class starts the shared app and
 * waits until the containers have finished, so containers added in a test start from a settled
 * registry. The exit test ends every container, so its collection runs last and adds back the
 * containers it saved.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A container that records its life and runs what a test gives it.</summary>
    class TestContainer : ContainerIOC
    {
        readonly string mName;
        readonly List<string> mLog;

        /// <summary>
        /// The log is optional; without one, the life stages are not recorded.
        /// </summary>
        public TestContainer(string name, List<string> log = null) { mName = name; mLog = log; }
        public override string ContainerName => mName;
        /// <summary>
        /// Each stage runs the base work before it logs, so an entry appears only after that stage
        /// has run.
        /// </summary>
        public override void Start() { base.Start(); mLog?.Add(mName + " start"); }
        public override void Finish() { base.Finish(); mLog?.Add(mName + " finish"); }
        protected override void Purge() { base.Purge(); mLog?.Add(mName + " purge"); }

        /// <summary>Adds the container and runs the frames IOCManager takes to start it.</summary>
        public TestContainer Added()
        {
            IOCManager.Add(this);
            Engine.RunFrames(2);
            return this;
        }
    }

    /// <summary>
    /// Priority 10 must make this container start and finish before a plain TestContainer added in
    /// the same frame.
    /// </summary>
    [ContainerInitPriority(10)]
    class HighTestContainer : TestContainer
    {
        public HighTestContainer(string name, List<string> log) : base(name, log) { }
    }

    class Receiver
    {
        public readonly List<string> Got = new List<string>();
        /// <summary>
        /// Once takes true and must run only once; First takes 5 and must run ahead of Last, which
        /// takes no options.
        /// </summary>
        [RegisterNotification(7001, true)] public void Once(ref INotice n) { Got.Add("once " + n.Name); }
        [RegisterNotification(7001, false, 5)] public void First(ref INotice n) { Got.Add("first " + n.Name); }
        [RegisterNotification(7001)] public void Last(ref INotice n) { Got.Add("last " + n.Name); }
    }

    class CommandContainer : TestContainer
    {
        public CommandContainer() : base("commander") { }
        /// <summary>
        /// AskTestCommand becomes the container's appoint handler only once the container has
        /// finished.
        /// </summary>
        public override void Finish() { base.Finish(); SetAppoint<ICommandParam>(this, AskTestCommand); }
        /// <summary>
        /// Appointing this handler must send command 9 with sub-command 5 to controller 88; the
        /// handler only supplies the notice used as the parameter.
        /// </summary>
        [CommandSender(88, 9, 5)] void AskTestCommand(ref ICommandParam target) { target = new Notice(); }
    }

    class TestCommand : Command
    {
        /// <summary>
        /// Stays -1 until a command arrives.
        /// </summary>
        public int SubCommandSeen = -1;
        public override int Name => 9;
        public override void Execute(ICommandParam param) { SubCommandSeen = param.SubCommand; }
    }

    public class IocTests
    {
        public IocTests()
        {
            App.Start();
            Assert.True(Engine.RunUntil(() => IOCManager.Instance.IsContainersFinished));
        }

        [Fact]
        public void ContainersStartInPriorityOrderThenReadyOnce()
        {
            var log = new List<string>();
            int ready = 0;
            // Both are added in the same frame, low first. The log must still be empty after one
            // frame, and within three more it must show high before low, with both starts before
            // either finish.
            IOCManager.Add(new TestContainer("low", log));
            IOCManager.Add(new HighTestContainer("high", log));
            // The ready callback must run once, and not again when a later container is added.
            IOCManager.OnContainersReady(() => ready++);
            Engine.Frame();
            Assert.Empty(log);
            Engine.RunFrames(3);
            Assert.Equal(new[] { "high start", "low start", "high finish", "low finish" }, log);
            Assert.Equal(1, ready);

            new TestContainer("later", log).Added();
            Assert.Equal(new[] { "later start", "later finish" }, log.GetRange(4, log.Count - 4));
            Assert.Equal(1, ready);
        }

        [Fact]
        public void ResolveByAliasAndStoreBack()
        {
            var notice = IOCManager.Resolve<INotice>("Notice");
            Assert.IsType<Notice>(notice);
            // Storing the notice back must make the next resolve by this alias give that same
            // object.
            Assert.True(IOCManager.Store<INotice>("Notice", (IPoolItem)notice));
            Assert.Same(notice, IOCManager.Resolve<INotice>("Notice"));
            Assert.Null(IOCManager.Resolve<INotice>("NoSuchAlias"));

            // Registering without an alias must make the type resolvable both by interface and by
            // the interface's full name.
            new TestContainer("plain").Added().Register<Notice, ICommandParam>();
            Assert.IsType<Notice>(IOCManager.Resolve<ICommandParam>());
            Assert.IsType<Notice>(IOCManager.Resolve<ICommandParam>(typeof(ICommandParam).FullName));
        }

        [Fact]
        public void AppointCallsTheNamedHandler()
        {
            var seen = new List<INotice>();
            var container = new TestContainer("appointer").Added();
            // Handlers are named by the last argument; Double reads a holder's int and writes back
            // twice that value, so emitting 21 gives 42.
            container.SetAppoint<INotice>(container, (ref INotice n) => seen.Add(n), "", "TestAppoint");
            container.SetAppoint<IValueHolder<int>>(container, (ref IValueHolder<int> h) => h.SetValue(h.GetValue() * 2), "", "Double");

            var notice = new Notice();
            Assert.Same(notice, IOCManager.Appoint<INotice>("TestAppoint", notice));
            Assert.Equal(42, "Double".Emit(21, "GetIntNotice"));
            container.Register<CommonValueNotice<int, string>, IValueHolder<int, string>>();
            // Emit with a result type must return what the handler set, and null for a name with
            // no handler.
            container.SetAppoint<IValueHolder<int, string>>(container, (ref IValueHolder<int, string> h) => h.Result = "got " + h.GetValue(), "", "Name");
            Assert.Equal("got 3", IOCManager.Emit<int, string>("Name", 3));
            Assert.Null(IOCManager.Emit<int, string>("NoSuchName", 3));
            // AppointAndRemove calls the handler one last time and removes it, so the later
            // appoint must return null, print a message and record nothing.
            IOCManager.AppointAndRemove<INotice>("TestAppoint", notice);
            Assert.Equal(2, seen.Count);
            string output = App.Output(() => Assert.Null(IOCManager.Appoint<INotice>("TestAppoint", notice)));
            Assert.NotEmpty(output);
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void VarArgumentsArriveInOrder()
        {
            var got = new List<object>();
            var container = new TestContainer("vars").Added();
            container.SetAppoint<INotice>(container, (ref INotice n) =>
            {
                // Each GetVar takes the next value passed and gives its default once none are
                // left. The first call gives a, 2 and then -1; the second gives b, then 0 and -1.
                got.Add("TestVars".GetVar<string>(null));
                got.Add("TestVars".GetVar(0));
                got.Add("TestVars".GetVar(-1));
            }, "", "TestVars");
            "TestVars".Var("a").Var(2).VarEnd();
            "TestVars".Var("b").VarEnd<INotice>("Notice", null, false);
            Assert.Equal(new object[] { "a", 2, -1, "b", 0, -1 }, got);
        }

        [Fact]
        public void NoticesReachTheirHandlersOnBothPaths()
        {
            var receiver = new Receiver();
            // Handlers are added with Last first, yet must run in the order their attributes set.
            IOCManager.AddNotices(receiver.Last);
            IOCManager.AddNotices(receiver.Once);
            IOCManager.AddNotices(receiver.First);
            // Dispatch and Send are the two paths, and both must reach the handlers.
            7001.Dispatch(true);
            INotice notice = new Notice();
            notice.Send(7001, true);
            IOCExtensions.RemoveNotices(receiver.Last);
            7001.Dispatch(true);
            Assert.Equal(new[] { "first 7001", "last 7001", "once 7001", "first 7001", "last 7001", "first 7001" }, receiver.Got);

            var plain = new List<int>();
            NoticeDelegate handler = (ref INotice n) => plain.Add(n.Name);
            // A plain handler without attributes must also be reached on both paths, and on
            // neither once it is removed.
            7002.AddNotice(handler);
            7002.Dispatch();
            notice.Send(7002);
            7002.RemoveNotice(handler);
            7002.Dispatch();
            Assert.Equal(new[] { 7002, 7002 }, plain);
        }

        [Fact]
        public void SendCommandReachesTheCommandWithItsSubCommand()
        {
            var command = new GameObject("commands").AddComponent<TestCommand>();
            var controller = new Controller(88);
            controller.AddCommand(command);
            NoticeManager.Instance.AddController(controller);
            // Controller 88 with command 9 must reach TestCommand, whose Name is 9, with
            // sub-command 4.
            Pooling<Notice>.From().SendCommand(88, 9, 4);
            Assert.Equal(4, command.SubCommandSeen);
            new CommandContainer().Added();
            Assert.IsType<Notice>(IOCManager.Appoint<ICommandParam>("AskTestCommand"));
            Assert.Equal(5, command.SubCommandSeen);
        }
    }

    /// <summary>The app's exit ends the containers, so it runs after every other test.</summary>
    [Collection("Exit")]
    public class ExitTests
    {
        public ExitTests()
        {
            App.Start();
            Assert.True(Engine.RunUntil(() => IOCManager.Instance.IsContainersFinished));
        }

        [Fact]
        public void ExitNoticeDisposesContainersAndTheRegistryFillsAgain()
        {
            var log = new List<string>();
            new TestContainer("exiting", log).Added();
            var containers = new List<Jalnera.AppointerIOC.Interfaces.IContainerIOC>();
            // Saves every container other than the test's own, so the registry can be filled again
            // after the exit.
            foreach (var name in IOCManager.Instance.Containers.Keys)
                if (name != "exiting") containers.Add(IOCManager.Instance.Containers[name]);

            // Notice -1000 ends the app: every container must purge, the registry must empty and
            // the alias must no longer resolve.
            IOCManager.SendNotice(-1000);
            Assert.Contains("exiting purge", log);
            Assert.Equal(0, IOCManager.Instance.Containers.Size);
            Assert.Null(IOCManager.Resolve<INotice>("Notice"));

            // Adding the saved containers back must make the alias resolve again.
            foreach (var container in containers) IOCManager.Add(container);
            Assert.True(Engine.RunUntil(() => IOCManager.Instance.IsContainersFinished));
            Assert.NotNull(IOCManager.Resolve<INotice>("Notice"));
        }
    }
}
