/*
 * A named view process that InfosMapper looks up by name.
 */
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.Data
{
    /// <summary>
    /// A named view process of a mapper.
    /// </summary>
    public class ViewProcessUIInfo : IInfoMapItem<string>
    {
        public string name;
        public ViewProcess viewProcess;
        /// <summary>
        /// Set by InfosMapper.Add to the mapper's count at adding, so the first item gets 0.
        /// </summary>
        private int mIndex;

        public string GetInfoName()
        {
            return name;
        }

        public void SetInfoIndex(int value)
        {
            mIndex = value;
        }

        public int GetInfoIndex()
        {
            return mIndex;
        }
    }
}
