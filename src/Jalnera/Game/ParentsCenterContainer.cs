/*
 * Sets up the parents-center menu entrance and supplies the network request that fetches its data.
 * Start builds the MenuEntrance and defers registering it with the entity system until the
 * containers are ready. Finish then exposes GetParentsCenterNetData as an ICommandParam
 * appointment, which fills a resolved NetSendNotice and returns it through its ref argument.
 */
using System;
using Jalnera.Applications.IOC;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class ParentsCenterContainer : ContainerIOC
    {
        MenuEntrance mMenu;
        #region 继承接口函数
        public override void Start()
        {
            base.Start();
            mMenu = new MenuEntrance(Consts.GetUIABName("ui_parent_center", true), 
                                     "ParentCenterEntranceWidget",
                                     "ParentCenterPage",
                                     "MenusSystem");

            // Registration waits for the ready callback, so mMenu, built just above, exists before
            // FinessECS.UpdateEntitas receives it.
            IOCManager.OnContainersReady(OnContainersReady);
        }

		private void OnContainersReady()
		{
            FinessECS.UpdateEntitas(mMenu.EntranceUIName, new string[] {"MenusSystem"}, mMenu);
		}

		public override void Finish()
        {
            base.Finish();
            SetAppoint<ICommandParam>(this, GetParentsCenterNetData);
        }
        #endregion

        #region 获取部分系统数据请求参数
        [CommandSender(AppStartContainer.NET_CONTROLLER, 1002, 0, 4)]
        void GetParentsCenterNetData<I>(ref I target)
        {
            INetSendNotice param = Resolve<ICommandParam>("NetSendNotice") as INetSendNotice;
            param.GETParam = GetParentsCenterNetParam();
            param.Action = string.Empty;
            param.IsSend = true;
            param.OnSuccess = OnGetParentsCenterDataSuccess;
            param.OnFailed = OnGetParentsCenterDataFailed;
            target = (I)(object)param;
        }

        void OnGetParentsCenterDataFailed(JSONObject obj)
        {
        }

        void OnGetParentsCenterDataSuccess(JSONObject obj)
        {
        }

        KeyValueList<string, string> GetParentsCenterNetParam()
        {
            return null;
        }
        #endregion
    }
}
