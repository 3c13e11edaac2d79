/*
 * Shows a pooled particle effect wherever the player clicks on nothing. The constructor waits for
 * the main-prefabs-loaded notice. Its handler loads the effect prefab once, sizes pool 302, and
 * only then subscribes to empty clicks and opens input. Each click takes a system from pool 302
 * into a live list. Update, which the owner must call every frame, returns stopped systems to the
 * pool through a second list. Dispose destroys whatever is in either list, cleans the pool and
 * drops both subscriptions.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

using UnityEngine;

namespace Jalnera.Game
{
    public class GameClickNoneEffecter : IDispose
    {
        private AssetBundle assetBundle;
        private Transform mEffectParent;

        /// <summary>
        /// Click none prefab.
        /// </summary>
        private GameObject mGameClickNone;
        /// <summary>
        /// Click none prefab.
        /// </summary>
        private ParticleSystem mGameClickNonePS;


        private Camera mainCamera;

        /// <summary>
        /// Components > canvas->Event Camera
        /// </summary>
        public Canvas curCanvasScaler;

        public float InputEventDeepZ { get; set; }

        public int GameClientNonePSMax { get; set; }

        /// <summary>
        /// Holds the systems currently playing. Each click adds one, and Update removes it once it
        /// has stopped.
        /// </summary>
        private List<ParticleSystem> mGameClickNonePSList = new List<ParticleSystem>();
        // 待删除的
        private List<ParticleSystem> mGameClickNonePSListDel = new List<ParticleSystem>();

        public GameClickNoneEffecter(Transform effectParent)
        {
            mEffectParent = effectParent;

            Singletons<NoticeManager>.Instance.Register(GameLauncher.NOTICE_MAIN_PREFABS_LOADED, OnAssetsLoaded);
        }

        #region IDispose interface..
        /// <summary>
        /// Destroys both live and pending effects, then clears pool 302 so no pooled copy outlives
        /// this object, and drops its handlers so no notice or click reaches it.
        /// </summary>
        public void Dispose()
        {
            // Entries are destroyed here instead of pooled, because pool 302 is cleaned just
            // after.
            int len = mGameClickNonePSList.Count;
            for (int i = 0; i < len; i++)
            {
                if (mGameClickNonePSList[i] != null)
                {
                    mGameClickNonePSList[i].gameObject.Dispose(true);
                }
            }

            len = mGameClickNonePSListDel.Count;
            for (int i = 0; i < len; i++)
            {
                if (mGameClickNonePSListDel[i] != null)
                {
                    mGameClickNonePSListDel[i].gameObject.Dispose(true);
                }
            }

            Utils.Reclaim(ref mGameClickNonePSList, false, false);
            Utils.Reclaim(ref mGameClickNonePSListDel, false, false);

            Singletons<GameObjectPoolManager>.Instance.CleanPool(302);
            Singletons<NoticeManager>.Instance.Unregister(GameLauncher.NOTICE_MAIN_PREFABS_LOADED, OnAssetsLoaded);
            Singletons<MouseInputer>.Instance.onClickNoneDown -= OnClickNone;

            mEffectParent = null;
            mGameClickNonePS = null;
            assetBundle = null;
        }

        private void OnAssetsLoaded(ref INotice param)
        {
            // Unregistering first makes this a one-shot handler, even if the notice is sent again.
            Singletons<NoticeManager>.Instance.Unregister(GameLauncher.NOTICE_MAIN_PREFABS_LOADED, OnAssetsLoaded);

            string abName = "main/main_prefabs.ab";

            assetBundle = Singletons<AssetBundlesManager>.Instance.GetAB(ref abName);

            // The prefab is loaded only once. A repeat call skips the pool setup and does not
            // subscribe to clicks a second time.
            if (mGameClickNone == null)
            {
                mGameClickNone = assetBundle.LoadAsset<GameObject>("m_0_click_non");

                mEffectParent.gameObject.GetProperty(ref mGameClickNonePS, mGameClickNone.GetComponent<ParticleSystem>());

                // The pool size comes from GameClientNonePSMax, so that property must be set
                // before the notice arrives. If it is never set, it is 0.
                Singletons<GameObjectPoolManager>.Instance.SetPoolMax(302, GameClientNonePSMax);
                Singletons<MouseInputer>.Instance.onClickNoneDown += OnClickNone;
                Singletons<MouseInputer>.Instance.OpenInput();
            }
        }

        #endregion

        private void OnClickNone(Vector3 clickPosition)
        {
            if (mGameClickNonePS != null)
            {
                // mGameClickNonePS is passed as the component that pool 302 works from.
                var ps = Singletons<GameObjectPoolManager>.Instance.FromComponentPool<ParticleSystem>(
                    302,
                    ref mGameClickNonePS, null);
                // A system taken from the pool may come back inactive, so it is switched on before
                // Play.
                ps.gameObject.SetActive(true);
                ps.Play();
                if (mEffectParent != null)
                {
                    if (mainCamera == null)
                    {
                        mainCamera = Camera.main;
                    }

                    ps.transform.SetParent(mEffectParent);
                    ps.transform.localScale = Vector3.one;
                    // The local position comes from the current mouse position, not clickPosition, so it
                    // needs curCanvasScaler set.
                    ps.transform.localPosition = WorldToUIPoint();
                }

                mGameClickNonePSList.Add(ps);
            }
        }

        /// <summary>
        /// 新版Unity Screen坐标转ui坐标 
        /// </summary>
        public Vector2 WorldToUIPoint()
        {
            // The point is relative to the pivot of the canvas RectTransform. The camera argument
            // should be null for a Screen Space - Overlay canvas, so curCanvasScaler.worldCamera
            // has to match the canvas render mode.
            Vector2 pos;

            //这里是关键,使用RectTransformUtility.ScreenPointToLocalPointInRectangle函数
            //官方文档描述如下
            //Given a point in screen coordinate space, this function converts it to the local space of RectTransform.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(curCanvasScaler.transform as RectTransform, Input.mousePosition, curCanvasScaler.worldCamera, out pos);

            return pos;
        }

        /// <summary>
        /// Update this instance. Don't remove this function.
        /// </summary>
        public void Update()
        {
            // Updating..
            var len = mGameClickNonePSList.Count;
            // Stopped systems are only collected here and are removed in the second loop. Removing
            // them inside this index loop, which uses a cached length, would skip entries and run
            // past the end.
            for (int i = 0; i < len; i++)
            {
                if (mGameClickNonePSList[i].isStopped)
                {
                    mGameClickNonePSListDel.Add(mGameClickNonePSList[i]);
                }
            }

            // Clearing the completed effects
            len = mGameClickNonePSListDel.Count;
            for (int i = 0; i < len; i++)
            {
                // Removing the system from the live list means each stopped system is returned to
                // the pool only once.
                mGameClickNonePSList.Remove(mGameClickNonePSListDel[i]);
                // Return pool..
                Singletons<GameObjectPoolManager>.Instance.ToPool(302,
                    mGameClickNonePSListDel[i]);
            }

            // Cleared so that the next frame starts with an empty pending list.
            mGameClickNonePSListDel.Clear();
        }
    }

}
