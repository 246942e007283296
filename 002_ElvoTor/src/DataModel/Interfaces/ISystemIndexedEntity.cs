using System;

namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// A data record identified by an ID within one system.
    /// </summary>
    public interface ISystemIndexedEntity<TIDType> : IIndexedEntity<TIDType> where TIDType : IComparable
    {
        int IDSystem { get; set; }
    }
}
