namespace ElvoTor.Utils.Base
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    /// <summary>
    /// Base of the objects that tell bindings when one of their properties changes.
    /// </summary>
    public class PropertyChangedNotifier : INotifyPropertyChanged
    {
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Raises PropertyChanged for the property named.
        /// </summary>
        protected void Changed(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads, as in Changed(() => Name).
        /// </summary>
        protected void Changed<T>(Expression<Func<T>> property)
        {
            Changed(((MemberExpression)property.Body).Member.Name);
        }
        #endregion
    }
}
