namespace ElvoTor.Services.Base
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel.Interfaces;
    using ElvoTor.Types.UI;

    /// <summary>
    /// Base of the services that cache a list of entities keyed by ID.
    /// </summary>
    public abstract class DataServiceBase<TIndexedEntity, TIDType> : ServiceBase, IDataServiceBase<TIndexedEntity, TIDType>
        where TIndexedEntity : IIndexedEntity<TIDType>
        where TIDType : IComparable
    {
        #region Private Fields
        private readonly ObservableCollection<TIndexedEntity> entities = new ObservableCollection<TIndexedEntity>();
        #endregion

        #region Ctor
        protected DataServiceBase(ListEntityType listEntityType)
        {
            ListEntityType = listEntityType;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the kind of list the service caches.
        /// </summary>
        public ListEntityType ListEntityType { get; }

        /// <summary>
        /// Gets or sets whether the cached list is loaded.
        /// </summary>
        public bool DataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the list is being loaded at the moment.
        /// </summary>
        public bool LoadingData { get; set; }
        #endregion

        #region Protected Properties
        /// <summary>
        /// The cached entities, in list order.
        /// </summary>
        protected ObservableCollection<TIndexedEntity> Entities
        {
            get { return entities; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the first cached entity whose ID compares equal to id, or the default value.
        /// </summary>
        public TIndexedEntity GetByID(TIDType id)
        {
            int count = entities.Count;
            for (int i = 0; i < count; i++)
            {
                TIndexedEntity entity = entities[i];
                if (entity != null && entity.ID != null && entity.ID.CompareTo(id) == 0)
                {
                    return entity;
                }
            }

            return default(TIndexedEntity);
        }

        public void AddEntity(TIndexedEntity entity)
        {
            entities.Add(entity);
        }

        public void RemoveEntity(TIndexedEntity entity)
        {
            entities.Remove(entity);
        }

        public virtual void Dispose()
        {
            entities.Clear();
        }
        #endregion

        #region Protected Methods
        protected void InsertEntity(int index, TIndexedEntity entity)
        {
            entities.Insert(index, entity);
        }

        /// <summary>
        /// Removes count entities from index on.
        /// </summary>
        protected void RemoveEntitiesAt(int index, int count)
        {
            for (int i = 0; i < count; i++)
            {
                entities.RemoveAt(index);
            }
        }

        protected void ClearEntities()
        {
            entities.Clear();
        }
        #endregion
    }
}
