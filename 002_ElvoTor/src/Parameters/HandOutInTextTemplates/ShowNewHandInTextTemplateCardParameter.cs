/*
 * Holds a single untyped element object, so callers must cast it themselves, and a null argument
 * is stored unchanged.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutInTextTemplates
{
    public class ShowNewHandInTextTemplateCardParameter : ParameterBase
    {
        public ShowNewHandInTextTemplateCardParameter(object element)
        {
            Element = element;
        }

        public object Element { get; internal set; }
    }
}
