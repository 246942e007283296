namespace ElvoTor.Managers.Parameters.DataModel
{
    /// <summary>
    /// Base of the values handed from one part of the program to another through the parameter
    /// manager, found by their type or by their type and Id.
    /// </summary>
    public abstract class ParameterBase
    {
        #region Constructors
        protected ParameterBase()
        {
        }

        protected ParameterBase(string id)
        {
            Id = id;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Optional id that tells apart parameters of one type.
        /// </summary>
        public string Id { get; set; }
        #endregion
    }
}
