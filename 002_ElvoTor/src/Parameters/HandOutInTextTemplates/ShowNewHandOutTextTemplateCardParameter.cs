/*
 * Keeps one element as a plain object, so any value or null is accepted and readers cast it.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutInTextTemplates
{
    public class ShowNewHandOutTextTemplateCardParameter : ParameterBase
    {
        public ShowNewHandOutTextTemplateCardParameter(object element)
        {
            Element = element;
        }

        public object Element { get; internal set; }
    }
}
