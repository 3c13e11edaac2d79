/*
 * Keeps named collections of view processes and enters or exits a single process on request.
 * AddViewProcessMapper stores a collection under a name, and RemoveViewProcessMapper drops it.
 * EnterViewProcess and ExitViewProcess look up a process by collection name and process name and
 * call its EnterView or ExitView. Each handler reads its arguments under its own method-name key
 * and releases them, and failed lookups or null collections are logged through the Tester
 * singleton.
 */
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Data;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Asks for low initialization priority for this container relative to others.
    /// </summary>
    [ContainerInitPriority((int)ContainerPriority.Low)]
    public class ViewProcessContainer : ContainerIOC
	{
		Tester STester => Singletons<Tester>.Instance;

		/// <summary>
		/// These strings are the variable keys that senders must use to pass arguments to the
		/// matching handlers.
		/// </summary>
		string mViewProcessExitMethod = "ExitViewProcess",
            mViewProcessEnterMethod = "EnterViewProcess",
            mAddViewProcessMapperMethod = "AddViewProcessMapper";
		KeyValueList<string, InfosMapper<string, ViewProcessUIInfo>> mViewProcessMpper;
		protected override void Purge()
		{
			base.Purge();

			Utils.Reclaim<string, InfosMapper<string, ViewProcessUIInfo>>(ref mViewProcessMpper, true, true);
		}

        public string EntitasSystemName => "ViewProcessSystem";

        #region 继承接口函数
        public override void Start()
        {
            base.Start();
            // The collection is created in Start, so the handlers registered in Finish find it
            // until Purge reclaims it.
            mViewProcessMpper = new KeyValueList<string, InfosMapper<string, ViewProcessUIInfo>>();
        }

        public override void Finish()
        {
            base.Finish();

            SetAppoint<INotice>(this, AddViewProcessMapper);
            SetAppoint<INotice>(this, RemoveViewProcessMapper);
            SetAppoint<INotice>(this, EnterViewProcess);
            SetAppoint<INotice>(this, ExitViewProcess);
        }

        void ExitViewProcess(ref INotice target)
        {
            // The collection name is read first and the process name second, which matches the
            // order they were stored.
            var mapperName = mViewProcessExitMethod.GetVar<string>(null);
            var viewProcessName = mViewProcessExitMethod.GetVar<string>(null);
            mViewProcessExitMethod.ReleaseVars();

            // An unregistered mapper name, or a null mapper, gives no info and is logged below.
            var info = mViewProcessMpper.GetValue(mapperName)?.GetInfo(viewProcessName);
            
            var isValid = info != null && info.viewProcess != null;
            if (isValid)
            {
                info.viewProcess.ExitView();
            }
			// The error entry is written only when the lookup failed; the log line after it is
			// written either way.
			STester.Log(-1, !isValid, $"error: View process is not exist when exiting. name is {mapperName}{" process name is "}{viewProcessName}");
            STester.Log(-1, $"log: View process exiting. collection name is {mapperName}{" process name is "}{viewProcessName}");
        }

        void EnterViewProcess(ref INotice target)
        {
            var mapperName = mViewProcessEnterMethod.GetVar<string>(null);
            var viewProcessName = mViewProcessEnterMethod.GetVar<string>(null);
            mViewProcessEnterMethod.ReleaseVars();

			var info = mViewProcessMpper.GetValue(mapperName)?.GetInfo(viewProcessName);
			var isValid = info != null && info.viewProcess != null;

            if (isValid)
            {
                info.viewProcess.EnterView();
            }

     		STester.Log(-1, !isValid, $"error: View process is not exist when entering. collection name is {mapperName}{" process name is "}{viewProcessName}");
			STester.Log(-1, $"log: View process entering. collection name is {mapperName}{" process name is "}{viewProcessName}");
        }

        void AddViewProcessMapper<I>(ref I target)
        {
            var mapperName = mAddViewProcessMapperMethod.GetVar<string>(null);
            var info = mAddViewProcessMapperMethod.GetVar<InfosMapper<string, ViewProcessUIInfo>>(null);
            mAddViewProcessMapperMethod.ReleaseVars();

            // An existing entry with the same name is overwritten, and a null collection is still
            // stored.
            mViewProcessMpper[mapperName] = info;

		    STester.Log(-1, info == null, "error: Topic entrances widget's view prcess mapper is null.");
        }

        void RemoveViewProcessMapper(ref INotice target)
        {
            var mapperName = nameof(RemoveViewProcessMapper).GetVar<string>(null);
            nameof(RemoveViewProcessMapper).ReleaseVars();

            // A missing name is logged as an error, but the removal below is still attempted.
            STester.Log(-1, mViewProcessMpper == null || !mViewProcessMpper.IsContainsKey(mapperName), "error: View process UI info is null or collection is empty.");
            if (mViewProcessMpper != null)
            {
                mViewProcessMpper.Remove(mapperName);
            }
        }
        #endregion
    }
}
