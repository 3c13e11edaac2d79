/*
 * Drives the pronunciation evaluation flow: part views are collected by name and shown one at a
 * time by step index. The popup can be closed directly or after a confirmation box. Start
 * registers the notice types the flow uses, and Finish resets the step to the test step and
 * registers the five appointment handlers. Closing the popup also sends the end-of-evaluation
 * guide and shows the top topic bar again, which the exit prompt hides.
 */
using System;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.AppointerIOC;
using Jalnera.Applications.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Loaders;

namespace Jalnera.Game 
{
	public class StudyEvaluatingContainer : ContainerIOC
	{

		#region 变量


		#region 常量
        /// <summary>
        /// 评测步骤 ： 测试中
        /// </summary>
        public const int EVLUATION_STEP_TEST = 0;
        /// <summary>
       	/// 评测步骤 ： 已完成
       	/// </summary>
		public const int EVLUATION_STEP_FINISH = 1;
		#endregion


        /// <summary>
        /// Position in mPartEvluations.Keys of the part to show; it stays unchanged when a step
        /// update carries no value.
        /// </summary>
        int mStep = 0;

		KeyValueList<string, PartEvluationView> mPartEvluations = new KeyValueList<string, PartEvluationView>();

		PartEvluationView mCurrentPart = null;
		#endregion
		#region 继承

		public override void Start ()
		{
			base.Start ();

            Register<NetSendNotice, ICommandParam>("NetSendNotice", Pooling<NetSendNotice>.Instance);
            Register<CommonValueNotice<PartEvluationView>, IValueHolder<PartEvluationView>>("GetPartEvaluatingNotice", null);
            Register<CommonValueNotice<IUIEventArg>, IValueHolder<IUIEventArg>>("WhenGoBackNotice", null);
        }

		protected override void Purge ()
		{
			base.Purge ();

			Utils.Reclaim<string, PartEvluationView>(ref mPartEvluations, true, false);
		}

		public override void Finish ()
		{
			base.Finish();
			mStep = EVLUATION_STEP_TEST;
            SetAppoint<INotice>(this, UpdateEvluationStep);
            SetAppoint<IValueHolder<PartEvluationView>>(this, SetPartEvaluation);
            SetAppoint<IValueHolder<IUIEventArg>>(this, OpenExitEvaluationPrompt);
            SetAppoint<INotice>(this, DirectCloseEvaluatingPopup);
            SetAppoint<INotice>(this, LoadEvaluationUIAsset);
        }
		#endregion


		#region 更新发音评测的步骤
		void LoadEvaluationUIAsset<I>(ref I target)
		{
			var funcName = "LoadEvaluationUIAsset";
            // The three values are read in the order the sender stored them under this name:
            // bundle names, then config bundle names, then the load callback.
            var abNames = funcName.GetVar<string[]>(null);
            var configABNames = funcName.GetVar<string[]>(null);
            var callback = funcName.GetVar<Action<SimpleLoader>>(null);
			funcName.ReleaseVars();

			var assetUpdater = new AssetUpdater();
			// A null list leaves the AssetUpdater's own value for that field.
			if (abNames != null)
				assetUpdater.ABNames = abNames;
			if (configABNames != null)
				assetUpdater.configABNames = configABNames;
            assetUpdater.autoStartLoad = true;
        	assetUpdater.Init();
            assetUpdater.SetResInMemory();
            // The callback is attached before Update starts the load.
            assetUpdater.Loader.OnLoaded += callback;

            assetUpdater.Update();
		}

		//强制退出发音评测控件
		void DirectCloseEvaluatingPopup<I>(ref I target)
		{
			var page = FinessECS.GetUIAgent<PartsUIAgent>("EvaluatingPage", "UISystem");

            // The agent is flagged first, so the UpdateUIAgents notice sent next finds it marked
            // for closing.
            page.IsClose = true;
            page.Vaild = true;
            "UpdateUIAgents".VarEnd<INotice>("Notice", null, false);

            // The guide notice is taken from the pool, sent and returned to the pool at once.
            var notice = Pooling<GuideNotice>.From();
            notice.GuideType = GuideTypes.EvaluationEndGuide;
            notice.Send(2002, false);
            Pooling<GuideNotice>.To(notice);
            "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice", null, false);
        }

        void UpdateEvluationStep<I>(ref I target)
        {
			if(mPartEvluations == null)
				return;
			
            int step = nameof(UpdateEvluationStep).GetVar<int>(-1);
			nameof(UpdateEvluationStep).ReleaseVars();

			var isNoStep = step == -1;

            // -1 means no step was supplied. With mStep at 1, a value of -1 keeps 1, while a value
            // of 2 moves to the third part.
            mStep = !isNoStep ? step : mStep;

			if(mCurrentPart != null)
				mCurrentPart.CloseFromCurrentPart(ref mCurrentPart);

            // A step beyond the collected parts closes the current part and shows none; with two
            // parts, step 2 shows nothing.
            if(mPartEvluations.Keys.Count > mStep)
			{
                var key = mPartEvluations.Keys[mStep];
				mCurrentPart = mPartEvluations[key];

                mCurrentPart.ShowPanel();
			}
        }

        void OpenExitEvaluationPrompt<T>(ref T target)
        {
			//关闭顶部左侧导航栏按钮
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null, false);

            // Confirming runs ConfirmExitEvaluation, and cancelling runs the empty action.
            UIUtils.OpenMessageBox(this,
                                   LocalsManager.Instance.Language("confirm_exit_evaluating"),
                                  (ConfirmExitEvaluation), () => { });

        }

		void ConfirmExitEvaluation()
		{
		    INotice target = null;
            DirectCloseEvaluatingPopup(ref target);
        }

        void SetPartEvaluation<I>(ref I target)
        {
            var partEvaluation = (target as IValueHolder<PartEvluationView>).GetValue();
            // Parts are keyed by PartName, so a second view with the same name replaces the first.
            mPartEvluations[partEvaluation.PartName] = partEvaluation;
        }
        #endregion
    }
}
