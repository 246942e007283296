/*
 * Passes on whether the user picked keys or cylinders, as a SelectionKeyCylinderType value that
 * the constructor sets once and that stays read-only afterwards.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Parameters.Lockchart
{
    /// <summary>
    /// Whether keys or cylinders were chosen.
    /// </summary>
    public class SelectionKeysOrCylindersParameter : ParameterBase
    {
        public SelectionKeysOrCylindersParameter(SelectionKeyCylinderType selectionKeyCylinderType)
        {
            SelectionKeyCylinderType = selectionKeyCylinderType;
        }

        public SelectionKeyCylinderType SelectionKeyCylinderType { get; private set; }
    }
}
