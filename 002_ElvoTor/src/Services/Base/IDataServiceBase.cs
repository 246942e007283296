/*
 * Declares a generic disposable data service over entities implementing IIndexedEntity of a
 * comparable id type, with lookup by id plus adding and removing entities; it also extends
 * IServiceBase.
 */
namespace ElvoTor.Services.Base
{
    using System;
    using System.Collections.Concurrent;
    using ElvoTor.DataModel.Interfaces;

    /// <summary>
    /// Definition of DataServiceBase
    /// </summary>
    public interface IDataServiceBase<TIndexedEntity, TIDType> : IServiceBase, IDisposable
        where TIndexedEntity : IIndexedEntity<TIDType>
        where TIDType : IComparable
    {
        TIndexedEntity GetByID(TIDType id);

        void AddEntity(TIndexedEntity entity);

        void RemoveEntity(TIndexedEntity entity);
    }
}
