/*
 * Routes notices to handler methods by notice name. AddNotices reads each handler's
 * RegisterNotification attribute and files the handler under that name, sorted by priority.
 * RemoveNotice takes one handler out. OnSendNotice, appointed for INotice in Start, calls the
 * filed handlers in list order. Start also registers the pooled notice and value-holder types
 * under their aliases.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// The framework's notification container (IOCManager.NotificationContainer). It appoints
    /// OnSendNotice, which IOCManager.SendNotice calls, and delivers each notice to the handlers added
    /// for its name, as their RegisterNotification says: higher priority first, an only-once handler
    /// once. It also serves the pooled notices and value holders the app resolves by alias.
    /// </summary>
    public class NotificationContainer : ContainerIOC, INotificationIOC
    {
        /// <summary>
        /// Handler holders keyed by notice name; each list runs from highest to lowest priority.
        /// </summary>
        private KeyValueList<int, List<NoticeAttributeHolder>> mHolders = new KeyValueList<int, List<NoticeAttributeHolder>>();

        public override void Start()
        {
            base.Start();
            Register<Notice, INotice>("Notice", Pooling<Notice>.Instance);
            Register<CommonValueNotice<bool>, IValueHolder<bool>>("GetBoolNotice", Pooling<CommonValueNotice<bool>>.Instance);
            Register<CommonValueNotice<int>, IValueHolder<int>>("GetIntNotice", Pooling<CommonValueNotice<int>>.Instance);
            Register<CommonValueNotice<string>, IValueHolder<string>>("GetStringNotice", Pooling<CommonValueNotice<string>>.Instance);
            SetAppoint<INotice>(this, OnSendNotice);
        }

        protected override void Purge()
        {
            base.Purge();
            mHolders.Clear(false);
        }

        #region INotificationIOC
        public void AddNotices(NoticeDelegate onNotifcations)
        {
            RegisterNotification attribute = onNotifcations.Method.GetCustomAttribute<RegisterNotification>();
            if (attribute == null)
            {
                Debug.LogError("error: " + onNotifcations.Method.Name + " has no RegisterNotification.");
                return;
            }
            List<NoticeAttributeHolder> holders = mHolders[attribute.NoticeName];
            if (holders == null)
                mHolders[attribute.NoticeName] = holders = new List<NoticeAttributeHolder>();
            // Loops over a copy so holders can be disposed during the loop. An earlier holder of
            // the same method is disposed when it has the same target, or for any target when the
            // attribute sets Override.
            foreach (var item in holders.ToArray())
            {
                bool sameMethod = item.noticeDelegate.Method == onNotifcations.Method;
                if (sameMethod && (attribute.Override || item.noticeDelegate.Target == onNotifcations.Target))
                    item.Dispose();
            }
            // After the handlers of the same or a higher priority.
            int index = holders.FindIndex(item => item.attribute.Priority < attribute.Priority);
            // willDeleteFrom ties the holder to this list, and delivery skips holders not tied to
            // it.
            var holder = new NoticeAttributeHolder { attribute = attribute, noticeDelegate = onNotifcations, willDeleteFrom = holders };
            // Example: with priorities 5, 3, 1 and a new 3, FindIndex finds the 1 at index 2,
            // giving 5, 3, 3, 1. With no lower priority the index is -1, so the holder goes last.
            holders.Insert(index < 0 ? holders.Count : index, holder);
        }

        public void RemoveNotice(int noticeName, NoticeDelegate onNotifcations)
        {
            List<NoticeAttributeHolder> holders = mHolders[noticeName];
            if (holders == null)
                return;
            // Delegate equality needs the same method and target; only the first match is
            // disposed.
            NoticeAttributeHolder holder = holders.Find(item => item.noticeDelegate.Equals(onNotifcations));
            if (holder != null)
                holder.Dispose();
        }
        #endregion

        private void OnSendNotice(ref INotice notice)
        {
            // A null notice, or a name with no list, delivers nothing.
            List<NoticeAttributeHolder> holders = notice != null ? mHolders[notice.Name] : null;
            if (holders == null)
                return;
            // Loops over a copy, so handlers may add or remove handlers during delivery.
            foreach (var holder in holders.ToArray())
            {
                if (holder.willDeleteFrom != holders)
                    continue;
                NoticeDelegate handler = holder.noticeDelegate;
                // The handler is read before its only-once holder is disposed, and is then still
                // called.
                if (holder.OnlyOnce)
                    holder.Dispose();
                // notice is passed by ref, so a handler that assigns a new notice hands that one
                // to the handlers after it.
                handler(ref notice);
            }
        }
    }
}
