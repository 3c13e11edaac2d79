using System;
using System.Collections.Generic;

namespace Jalnera.Timeline
{
    /// <summary>
    /// The function-block action names of a PlayableVarAsset.
    /// </summary>
    [Serializable]
    public class FuncActionNameList
    {
        public List<string> Names = new List<string>();
    }
}
