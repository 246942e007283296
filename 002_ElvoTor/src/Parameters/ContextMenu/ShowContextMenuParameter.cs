using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.ContextMenu
{
    /// <summary>
    /// Element whose context menu is shown.
    /// </summary>
    public class ShowContextMenuParameter : ParameterBase
    {
        public ShowContextMenuParameter(object element)
        {
            Element = element;
        }

        public object Element { get; private set; }
    }
}
