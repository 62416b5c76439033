using System.Collections.Generic;
using Synchronization.Controls;
namespace Synchronization.Controls
{
    /// <summary>
    /// Interface to define the snap points to be provided by any class which can provided snap points.
    /// </summary>
    public interface ISynchPointProvider
    {
        /// <summary>
        /// assembles a list of points in time that you can snap an element to
        /// </summary>
        List<float> GetSynchPoints(IElementData elementData);
    }
}
