/*
 * Item named by a KeyT value that holds an integer index, set and read through separate methods.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework;

namespace Jalnera.Applications.Interfaces
{
    public interface IInfoMapItem<KeyT>
    {
        KeyT GetInfoName();
        void SetInfoIndex(int value);
        int GetInfoIndex();
    }
}
