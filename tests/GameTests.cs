/*
 * Plays the game views that GameInstanceManager builds and checks their word lists, phases,
 * scoring, saving, loading and the door game's animations. The constructor starts the shared app
 * and resets the missions proxy to a two-word lesson 7 with three stars and word simulation off,
 * because tests below change these values. MakeGame builds a game by id, waits for its creation
 * callback, finds the newest root named after it and enters it. Ready then sends the game's own
 * ready notice, which starts play. A second class checks the click effect on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components.TenonGameFacade.WordTestTest;
using Game.Manager;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Proxy 208 holds the lesson state; the tests set it before a game is made.
        /// </summary>
        static ProxyEnMissions Missions => ApplicationExtensions.GetDataProxy<ProxyEnMissions>(208);

        public GameTests()
        {
            App.Start();
            Missions.Words = new[] { "1", "2" };
            Missions.TrueWords = new[] { "1", "2" };
            Missions.ReviewGroupId = 1;
            Missions.GameType = 0;
            Missions.CurLessonTotalStar = 3;
            Missions.CurrentLessonID = 7;
            ComponentSingletons.Get<GameSettingComponent>(ComponentName.Setting).clientConfig.isSimulateWord = false;
        }

        /// <summary>Makes the game's view as GameInstanceManager does, played as a lesson's game; before its first frame, prepare runs.</summary>
        static GameFoundation MakeGame(int id, Action<GameFoundation> prepare = null)
        {
            bool created = false;
            // The manager takes a list of game ids with flags; only this id is put in.
            var games = new KeyValueList<int, bool>();
            games.Put(id, true);
            Singletons<GameInstanceManager>.Instance.InstanceGamePrefab(games, Vector3.zero, () => created = true);
            Assert.True(Engine.RunUntil(() => created));
            // Last picks the newest root whose name starts with Game and the id, so an older copy
            // of the same game still in the world is not chosen.
            var game = Engine.Roots().Last(go => go.name.StartsWith("Game" + id)).GetComponent<GameFoundation>();
            // Cleared before the first frame so the game is played as a lesson's game, not as a
            // word card game.
            game.isWordCardGame = false;
            prepare?.Invoke(game);
            Singletons<GameInstanceManager>.Instance.EnterGame();
            Engine.Frame();
            return game;
        }

        static void Ready(GameFoundation game, bool isExperience = false)
        {
            // Takes a pooled bool notice. Its value tells the game whether this is an experience
            // run, and a loader is set as sender before the notice goes out under the game's ready
            // notice name.
            var notice = Pooling<CommonValueNotice<bool>>.From();
            notice.Value = isExperience;
            notice.NoticeSender = new Jalnera.Framework.Loaders.GLoader();
            notice.Send(game.ReadyNoticeName);
        }

        /// <summary>
        /// True when any audio source under the newest Sounds root is playing a clip with that
        /// name.
        /// </summary>
        static bool IsPlaying(string clip) => Engine.Roots().Last(go => go.name == "Sounds").GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);

        [Fact]
        public void AGameStartsOnItsReadyNoticeUnlessTestingOrDisposed()
        {
            var game = MakeGame(400002);
            Ready(game);
            Assert.True(game.GetComponentsInChildren<GamePhase>()[0].IsPlaying);
            // The proxy's words 1 and 2 must come out as the letter names apple and ball.
            Assert.Equal(new[] { "apple", "ball" }, game.curWords);
            Assert.True(IsPlaying("word_card_bgm"));
            game.TimeStartStamp();
            game.CommitGameUsedTime(false);
            // The notice taken from the pool here must not be the one that TimeStartStamp fills,
            // so its timestamp stays null.
            var held = Pooling<GameTimeNotice>.From();
            game.TimeStartStamp();
            Assert.Null(held.timeStamp);
            Pooling<GameTimeNotice>.To(held);
            game.PurgeMissionPrefab();
            // A ready notice sent after the purge must not fail the test.
            Ready(game);

            // With testing set before the first frame, the game stays inactive and ignores its
            // ready notice; passing true lets GetComponentsInChildren find the inactive phase.
            var testing = MakeGame(400002, g => g.testing = true);
            Assert.False(testing.gameObject.activeSelf);
            Ready(testing);
            Assert.False(testing.GetComponentsInChildren<GamePhase>(true)[0].IsPlaying);
            testing.PurgeMissionPrefab();
        }

        [Fact]
        public void TheWordListPadsASingleLetterReviewsForSortingAndSimulates()
        {
            // A single word is padded to two, so 1 alone must still give apple and ball.
            Missions.Words = new[] { "1" };
            Missions.TrueWords = new[] { "1" };
            var single = MakeGame(400002);
            Ready(single);
            Assert.Equal(new[] { "apple", "ball" }, single.curWords);
            single.PurgeMissionPrefab();

            // For the sorting mastered type the words come from review group 2, cat and dog, not
            // from the word list.
            Missions.GameType = (int)EnGameType.SortingMastered;
            Missions.ReviewGroupId = 2;
            var sorting = MakeGame(400002);
            Ready(sorting);
            Assert.Equal(new[] { "cat", "dog" }, sorting.curWords);
            sorting.PurgeMissionPrefab();

            // With simulation on, the words are replaced by the simulated pair U and E.
            ComponentSingletons.Get<GameSettingComponent>(ComponentName.Setting).clientConfig.isSimulateWord = true;
            var simulated = MakeGame(400002);
            Ready(simulated);
            Assert.Equal(new[] { "U", "E" }, simulated.curWords);
            simulated.PurgeMissionPrefab();
        }

        [Fact]
        public void FinishingGivesStarsAndScoreSavesThenPlaysTheSuccess()
        {
            var stars = new List<int>();
            // Records each success animation's stars in order, so the three games must give 2, 3
            // and 3.
            NoticeDelegate onSuccess = (ref INotice n) => stars.Add(((SuccessAnimNotice)n).Star);
            Singletons<NoticeManager>.Instance.Register(NoticeName.SuccessAnim, onSuccess);
            var learned = Singletons<PlayerLocalData>.Instance.PlayerInfo.learned_lessons;
            // Lesson 7 is removed from the learned list first, so that the save can be seen.
            learned.Remove(7);

            var game = MakeGame(400002);
            Ready(game);
            // Two mistakes over both phases must give two stars, a score of 200/3 (about 66.667)
            // and lesson 7 marked learned.
            game.DataMistake = 2;
            var phases = game.GetComponentsInChildren<GamePhase>();
            phases[0].PhaseEnd();
            Assert.True(phases[1].IsPlaying);
            phases[1].PhaseEnd();
            Engine.Frame();
            Assert.Equal(2, game.Star);
            Assert.Equal(200f / 3, game.Score, 3);
            Assert.Contains(7, learned);
            game.PurgeMissionPrefab();

            learned.Remove(7);
            // An experience run passed by the quick pass notice must get three stars and a score
            // of zero, and must not save the lesson.
            Missions.CurLessonTotalStar = 0;
            var trial = MakeGame(400002);
            Ready(trial, true);
            NoticeManagerExtensions.SendByAppoint(NoticeName.Game_QuickPassGame);
            Engine.Frame();
            Assert.Equal((3, 0f), (trial.Star, trial.Score));
            Assert.DoesNotContain(7, learned);
            trial.PurgeMissionPrefab();

            // With lesson id 0 the success still plays, but no lesson 0 may be saved.
            Missions.CurrentLessonID = 0;
            var outsideALesson = MakeGame(400002);
            Ready(outsideALesson);
            NoticeManagerExtensions.SendByAppoint(NoticeName.Game_QuickPassGame);
            Engine.Frame();
            Assert.DoesNotContain(0, learned);
            outsideALesson.PurgeMissionPrefab();
            Singletons<NoticeManager>.Instance.Unregister(NoticeName.SuccessAnim, onSuccess);
            Assert.Equal(new[] { 2, 3, 3 }, stars);
        }

        [Fact]
        public void TheNextGameLoadsBehindTheLoadingScreenAndABreakWaitsForTheTimeline()
        {
            var game = MakeGame(400002);
            Ready(game);
            int loads = 0;
            // The first check runs the load callback at once; once the game is single, it must
            // open the loading widget first and run the callback later.
            var notice = new OpenLoadNotice { Value = () => loads++ };
            INotice check = notice;
            // SendNoticeIOC takes the notice by ref, so it is sent through an INotice variable
            // with the check name set.
            check.SetNoticeName(NoticeName.GameCheckOpenLoad);
            Singletons<NoticeManager>.Instance.SendNoticeIOC(ref check);
            Assert.Equal(1, loads);
            game.Data.isSingleGame = true;
            Singletons<NoticeManager>.Instance.SendNoticeIOC(ref check);
            Assert.True(UIService<UIManager>.Instance.GetView<AssetsLoadingWidget>("AssetsLoadingWidget", true) != null);
            Assert.True(Engine.RunUntil(() => loads == 2));

            int continued = 0;
            // The break's callback waits for the continue notice from the timeline and must run
            // only once, though that notice is sent twice.
            game.BreakGameAndBackToTL(() => continued++);
            Assert.Equal(0, continued);
            NoticeManagerExtensions.SendByAppoint(ScenarioConsts.NOTICE_CONTINUE_GAME_FROM_TIMELINE);
            NoticeManagerExtensions.SendByAppoint(ScenarioConsts.NOTICE_CONTINUE_GAME_FROM_TIMELINE);
            Assert.Equal(1, continued);

            game.PurgeMissionPrefab();
            // The game must compare equal to null after the purge.
            Assert.True(game == null);
        }

        [Fact]
        public void TheDoorVariantShowsWipesOpensAndAnswers()
        {
            // Game id 310003 holds the door variant.
            var game = MakeGame(310003);
            Ready(game);
            var door = game.GetComponentInChildren<VideoGame2Type_3>();
            door.InitGameBody();
            Assert.True(door.sceneBg.activeSelf);
            door.StartShow();
            bool wiped = false;
            // The CaHeiBan callback must have run within 60 frames after GameStart. By then the
            // letter and word pictures must be fully opaque and the three doors must play kaimen1
            // to kaimen3.
            door.CaHeiBan(() => wiped = true);
            door.GameStart();
            Engine.RunFrames(60);
            Assert.True(wiped);
            Assert.Equal(1f, door._letterPic.color.a);
            Assert.Equal(1f, door._wordPic2.color.a);
            // Name of the animation on track 0, or null when nothing plays there.
            Func<Spine.Unity.SkeletonAnimation, string> current = s => s.state.GetCurrent(0)?.animation.name;
            Assert.Equal(new[] { "kaimen1", "kaimen2", "kaimen3" }, new[] { door.doorAni1, door.doorAni2, door.doorAni3 }.Select(current));

            // A wrong click on door 1 must play cuowu on duiCuoAni1; a right click on door 2 must
            // close doors 1 and 3 and play dui on duiCuoAni2.
            door.ClickResult(1, false);
            Assert.Equal("cuowu", current(door.duiCuoAni1));
            door.ClickResult(2, true);
            Assert.Equal(new[] { "guanmen1", "kaimen2", "guanmen3", "dui" }, new[] { door.doorAni1, door.doorAni2, door.doorAni3, door.duiCuoAni2 }.Select(current));
            // After 35 frames door 2 must close as well and duiCuoAni1 must return to stand; a
            // later right click with index 5 must leave door 2 as it is.
            Engine.RunFrames(35);
            Assert.Equal(new[] { "guanmen2", "stand" }, new[] { door.doorAni2, door.duiCuoAni1 }.Select(current));
            door.ClickResult(5, true);
            Assert.Equal("guanmen2", current(door.doorAni2));
            game.PurgeMissionPrefab();
        }

        [Fact]
        public void WordCardAnswersShowRightAndWrong()
        {
            var game = MakeGame(400002);
            var answers = game.GetComponentsInChildren<AnswerPicInfo_WordCard>();
            // Right and wrong answers must switch to their own animations and tint the text;
            // 194/255 and 236/255 are the expected green and red channels.
            answers[0].ShowRightAnswer();
            answers[1].ShowWrongAnswer();
            Assert.Equal("2_zhengquekuang", answers[0].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.GetCurrent(0).animation.name);
            Assert.Equal("3_cuowukuang", answers[1].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.GetCurrent(0).animation.name);
            Assert.Equal(194f / 255f, answers[0].Text.color.g);
            Assert.Equal(236f / 255f, answers[1].Text.color.r);
            game.PurgeMissionPrefab();
        }
    }

    /// <summary>Runs before any game has finished (a finished game closes the pointer input).</summary>
    public class ClickEffectTests
    {

        public ClickEffectTests()
        {
            App.Start();
            Engine.RunFrames(5);
        }

        [Fact]
        public void AClickOnNothingPlaysThePooledEffectUntilItStops()
        {
            // A press where nothing is hit must show exactly one particle effect, placed at the
            // press position under the UI root.
            Input.PressMouse(new Vector3(120, 80, 0));
            Engine.Frame();
            var effect = Root.GetComponentsInChildren<ParticleSystem>().Single();
            Assert.True(effect.isPlaying);
            Assert.Equal(new Vector3(120, 80, 0), effect.transform.localPosition);
            // After 35 frames the effect must have stopped and its object must be inactive; the
            // next press must reuse that same pooled effect.
            Engine.RunFrames(35);
            Assert.False(effect.gameObject.activeSelf);
            Input.PressMouse(new Vector3(10, 10, 0));
            Engine.Frame();
            Assert.Same(effect, Root.GetComponentsInChildren<ParticleSystem>().Single());
            new GameClickNoneEffecter(Root).Dispose();
            Singletons<NoticeManager>.Instance.SendNotice(GameLauncher.NOTICE_MAIN_PREFABS_LOADED);
        }
    }
}
