/*
 * Drives an island-by-island navigation sequence by sending sub-commands to a MoveDirector that
 * arrives in a NavigationNotice, and plays welcome and background sounds named in a client config.
 * SUB_INIT_ISLANDS must run first because it stores the director, the profile proxy and the config
 * that the later sub-commands read. The moving sub-commands ask the director to move and, when the
 * move completes, to show the current letter. mCurrentSound remembers the last welcome sound
 * started so that the stop sub-command can end it.
 */
using System;
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
	[Obsolete("Will delete")]
	public class FirstNavigationCommand : Command
	{
		public const int SUB_INIT_ISLANDS = 0;
		public const int SUB_GO_NEXT_ISLAND = 1;
		public const int SUB_EXIT_NAVIGATION = 2;
		public const int SUB_VISABLE_ISLAND = 3;
        public const int SUB_FIRST_START_MOVING = 4;
        public const int SUB_CONTINUE_GAME = 5;
        public const int SUB_STOP_CURRENT_WELCOM_SOUND = 6;

		/// <summary>
		/// Counts the moves made through GoToNextIsland. It is only raised there and is never
		/// reset.
		/// </summary>
		private int mCurrentIslandIndex;
		private string[] mIslandsID;
		private MoveDirector m_MovDirector;

		private ModelConfigBase mTableIslands;
		private ProfileProxy mProxy;

		public override int Name			{ get { return 1036; } }

		/// <summary>
		/// Holds the name of the last welcome sound started. It stays empty until one plays, and it
		/// is what SUB_STOP_CURRENT_WELCOM_SOUND stops.
		/// </summary>
		private string mCurrentSound = string.Empty;

        private JSONObject mConfig;

        public override void Execute(ICommandParam param)
		{
			base.Execute(param);

            // This is null when param is not a NavigationNotice, and every sub-command that reads
            // notice needs one.
            NavigationNotice notice = param as NavigationNotice;

			switch (param.SubCommand)
			{
				case FirstNavigationCommand.SUB_INIT_ISLANDS:
                    InitNav(notice);
					break;
				case FirstNavigationCommand.SUB_GO_NEXT_ISLAND:
                    // the sound will stop when islands is moving, so when start, play sound again
                    PlayWelcomeSound();

                    GoToNextIsland(notice.OffsetValue);
					break;
                case FirstNavigationCommand.SUB_EXIT_NAVIGATION :
                    if (this.m_MovDirector != null)
                    {
                        this.m_MovDirector.Dispose();
                    }
                    break;
                case FirstNavigationCommand.SUB_VISABLE_ISLAND:
                    IsShowIsland(ref notice);
                    break;
                case FirstNavigationCommand.SUB_FIRST_START_MOVING:
                    {
                        // The letter is shown in the completion callback, so it appears only after
                        // the move has finished.
                        m_MovDirector.StartMoving(notice.OffsetValue, () =>
                        {
                            m_MovDirector.ShowCurrentLetter();

                        });

                        // The first move plays the fixed first-time sound instead of a random one
                        // from PlayWelcomeSound.
                        mCurrentSound = mConfig["island_welcom_first_sound"].str;
                        "PlayAudio".Var(mCurrentSound).VarEnd<ISoundNotice>("SoundNotice");
                    }
                    break;

                case FirstNavigationCommand.SUB_CONTINUE_GAME:
                {
                    PlayWelcomeSound();


                    m_MovDirector.EnableIslandTouch();

                    m_MovDirector.ShowCurrentLetter();
                    break;
                }
                case FirstNavigationCommand.SUB_STOP_CURRENT_WELCOM_SOUND:
                {
                    "StopAudio".Var(mCurrentSound).VarEnd<ISoundNotice>("SoundNotice");
                    break;
                }
			}
		}

        private void IsShowIsland(ref NavigationNotice notice)
        {
            // Hiding the island only sets IsActive. The background sound request below runs only
            // when the island is shown.
            m_MovDirector.IsActive = notice.IsVisableIsland;

            if (notice.IsVisableIsland)
            {
                m_MovDirector.IsDaytime = mProxy.IsDaytime;

                // Request the current world background sound
                var soundNot = Pooling<SoundNotice>.From(null);

                // Picks the day or night background from the profile. This call passes true, where
                // the welcome sounds pass false.
                soundNot.PlayAudio(
                    mProxy.IsDaytime ? "ui_bg" : "ui_bg_night",
                    true);

                // Returns the notice to the pool once the request is made, so it must not be kept
                // after this call.
                Pooling<SoundNotice>.To(soundNot, null);
            }
        }

        private void PlayWelcomeSound()
        {
            var notice = Pooling<SoundNotice>.From(null);

            // Random.Range with int bounds excludes the upper bound, so the key ends in 0 to 3,
            // for example "island_welcom_sound_2".
            mCurrentSound = mConfig["island_welcom_sound_" + UnityEngine.Random.Range(0, 4)].str;
            notice.PlayAudio(mCurrentSound, false);

            Pooling<SoundNotice>.To(notice, null);
        }

        public void InitNav(NavigationNotice notice)
		{
			if (mTableIslands == null)
			{
				// The island table is fetched once and kept for later inits.
				mTableIslands = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission).GetTabelModel(10);
			}


			mProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
			m_MovDirector = notice.Director;
            m_MovDirector.IsDaytime = mProxy.IsDaytime;


            if (m_MovDirector == null)
            {
                Debug.LogFormat("<color=red>Error: MoveDirector is null</color>");
            }

            mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("MoveDirector");
        }

        public void GoToNextIsland(int index)
		{
			// With an IslandsCount of 3, moves run while the counter is 0, 1 and 2, and a fourth
			// call does nothing.
			if (this.mCurrentIslandIndex < m_MovDirector.IslandsCount)
			{
				mCurrentIslandIndex++;

				m_MovDirector.StartMoving(index, () =>
					{
                        m_MovDirector.ShowCurrentLetter();
                    });

                // Clean current word...
                Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission).ResetCurrentWord();
			}
		}
	}
}
