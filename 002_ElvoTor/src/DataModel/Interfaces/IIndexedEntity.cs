using System;

namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// A data record identified by an ID.
    /// </summary>
    public interface IIndexedEntity<TIDType> : IEntity where TIDType : IComparable
    {
        TIDType ID { get; set; }
    }
}
