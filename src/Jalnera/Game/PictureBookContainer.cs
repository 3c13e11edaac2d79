/*
 * Relays picture-book voice events as framework notices. Finish registers three INotice
 * appointments. The start and stop handlers each read a prepared voice notice stored under their
 * own method name, stamp it with the matching topic-picture notice id and send it through
 * NoticeManager. The abnormal-stop handler forwards an int code as an OnStopAbnormal notice.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using UnityEngine;
using Jalnera.AppointerIOC;
using Jalnera.Framework.Audios;
using Jalnera.Framework.Voices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.UI;

namespace Jalnera.Game 
{
	public class PictureBookContainer : ContainerIOC
	{

		#region 内部变量
		TextMesh m_ConnectHitCard = null;
		TextMesh m_PageContent = null;
		#endregion

		#region 继承

		public override void Start ()
		{
			base.Start ();
		}

		public override void Finish ()
		{
			base.Finish ();

			SetAppoint<INotice>(this, OnPicStartVoice);
			SetAppoint<INotice>(this, OnPicStopVoice);
			SetAppoint<INotice>(this, OnPicStopVoiceAbnormal);
		}
		#endregion

		#region 处理绘本语音通知
		void OnPicStartVoice<T>(ref T param)
		{
            // The notice is looked up by this handler's name, so the sender must have stored it
            // under OnPicStartVoice before raising this appointment.
            VoiceAttributeNotice vAnotice = nameof(OnPicStartVoice).GetVar<VoiceAttributeNotice>(null);
            vAnotice.SetNoticeName((int)NoticeID.TopicPictureStartVoiceNotice);

			NoticeManager.Instance.SendNotice(vAnotice, true);
        }

		void OnPicStopVoice<T>(ref T param)
		{
            VoiceRecordingOverNotice vRnotice = nameof(OnPicStopVoice).GetVar<VoiceRecordingOverNotice>(null);
            vRnotice.SetNoticeName((int)NoticeID.TopicPictureStopVoiceNotice);
            NoticeManager.Instance.SendNotice(vRnotice, true);
        }

		void OnPicStopVoiceAbnormal<T>(ref T param)
		{
			// The code defaults to 0.
			int noticeCode = nameof(OnPicStopVoiceAbnormal).GetVar<int>(0);
            "OnStopAbnormal".Var(noticeCode).VarEnd<INotice>("Notice", null, false);
        }
        #endregion
    }

    /// <summary>
    /// Bundles an attribute notice and a result notice for one picture-book voice exchange.
    /// </summary>
    public class PicbookVoiceNotice : Notice
    {
        public VoiceAttributeNotice vAnotice;
        public VoiceResultNotice vRnotice;
    }
}
