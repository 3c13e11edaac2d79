/*
 * Holds the success and failure callbacks that AssetsLoader calls when a load ends; either may be
 * null. Dispose and Revert both only empty the callbacks, so a pooled responder carries none of
 * them into its next use.
 */
using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Loaders
{
    public class AssetsLoaderResponder : IPoolItem
    {
        public Action<AssetsLoader> Successed;
        public Action<AssetsLoader> Failed;

        public AssetsLoaderResponder() { }

        public AssetsLoaderResponder(Action<AssetsLoader> onSuccess = null,
            Action<AssetsLoader> onFail = null)
        {
            Reinit(onSuccess, onFail);
        }

        public void Reinit(Action<AssetsLoader> onSuccess = null,
            Action<AssetsLoader> onFail = null)
        {
            Failed = onFail;
            Successed = onSuccess;
        }

        private void Clean()
        {
            Failed = null;
            Successed = null;
        }

        //释放
        public void Dispose()
        {
            Clean();
        }

        //回收
        public void Revert()
        {
            Clean();
        }
    }
}
