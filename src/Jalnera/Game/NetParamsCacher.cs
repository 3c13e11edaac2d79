using System;

namespace Jalnera.Game
{
    /// <summary>
    /// Keeps a request's fields fresh: OnRefresh runs right before the request is sent.
    /// </summary>
    public class NetParamsCacher
    {
        private GameHTTPToken mToken;

        public NetParamsCacher(GameHTTPToken token)
        {
            mToken = token;
        }

        public event Action<GameHTTPToken> OnRefresh;

        public void Refresh()
        {
            OnRefresh?.Invoke(mToken);
        }
    }
}
