/*
 * Contract exposing a single float property A that can be read and written.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework;

namespace Jalnera.Applications.Interfaces
{
    public interface IAlphaFader
    {
        float A { get; set; }
    }
}
