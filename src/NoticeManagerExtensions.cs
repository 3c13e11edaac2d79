using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

public static class NoticeManagerExtensions
{
    /// <summary>
    /// The manager is fetched once when the class is first used and every extension method shares
    /// that instance.
    /// </summary>
    private static NoticeManager noticeManager = Singletons<NoticeManager>.Instance;

    /// <summary>
    /// 通知某个处理 默认不缓冲
    /// </summary>
    /// <param name="noticeName"></param>
    /// <param name="isAppoint">是否是注册的通知 不是的话就要实现接口 而且ioc容器也要进行注册</param>
    public static void Dispatch(this int noticeName, bool isAppoint = false)
    {
        // With isAppoint set, the plain notice path is skipped, so listeners added through
        // AddNotice are not called here.
        if (isAppoint)
        {
            noticeName.SendByAppoint();
            return;
        }

        noticeManager.SendNotice(noticeName);
    }

    /// <summary>
    /// Sends a notice of that name on the IOC path, to the handlers added through AddNotices.
    /// </summary>
    public static void SendByAppoint(this int noticeName)
    {
        Jalnera.AppointerIOC.IOC.IOCManager.SendNotice(noticeName);
    }

    /// <summary>
    /// 添加通知监听
    /// </summary>
    /// <param name="noticeName"></param>
    /// <param name="handler"></param>
    public static void AddNotice(this int noticeName, NoticeDelegate handler)
    {
        noticeManager.Register(noticeName, handler);
    }

    /// <summary>
    /// 取消通知监听
    /// </summary>
    /// <param name="noticeName"></param>
    /// <param name="handler"></param>
    public static void RemoveNotice(this int noticeName, NoticeDelegate handler)
    {
        noticeManager.Unregister(noticeName, handler);
    }

    /// <summary>
    /// 经目标对象发送一个通知
    /// </summary>
    /// <param name="target">要发送的对象 可以指挥通知的额外参数数据等</param>
    /// <param name="noticeName">如果>0 代表使用默认的 不指定就是使用全局通知名</param>
    /// <param name="isAppoint">是否是注册的通知 不是的话就要实现接口 而且ioc容器也要进行注册</param>
    /// <example>TypeSendNotice.noticeName.Send(noticeName, true);</example>
    public static void Send(this Jalnera.Framework.Interfaces.INotice target, int noticeName = int.MaxValue, bool isAppoint = false)
    {
        // int.MaxValue is the "not given" marker, so the name is only overwritten when a caller
        // passes another value that differs from the current one.
        if (noticeName != int.MaxValue && target.Name != noticeName)
        {
            target.SetNoticeName(noticeName);
        }

        // The IOC path receives the target by reference and returns early, so SendNotice is never
        // also called.
        if (isAppoint)
        {
            noticeManager.SendNoticeIOC(ref target);
            return;
        }
        noticeManager.SendNotice(target);
    }

    /// <summary>
    /// 发送带有指挥的执行通知 命令是交给当前target参数指令接口处理
    /// </summary>
    /// <param name="target"></param>
    /// <param name="controller"></param>
    /// <param name="command"></param>
    /// <param name="subCommand"></param>
    public static void SendCommand(this Jalnera.Framework.Interfaces.ICommandParam target, int controller, int command, int subCommand = int.MaxValue)
    {
        // int.MaxValue means no sub-command, leaving the target's existing value unchanged.
        if (subCommand != int.MaxValue)
        {
            target.SetSubCommand(subCommand);
        }

        noticeManager.SendCommand(controller, command, target);
    }
}
