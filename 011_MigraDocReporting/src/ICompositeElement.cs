/*
 * An element that carries a label and accepts child elements one at a time or as a collection.
 */
using System.Collections.Generic;

namespace MigraDocReporting
{
    public interface ICompositeElement : IElement
    {
        string Label { get; set; }

        void Add(IElement source);

        void Add(ICollection<IElement> source);
    }
}
