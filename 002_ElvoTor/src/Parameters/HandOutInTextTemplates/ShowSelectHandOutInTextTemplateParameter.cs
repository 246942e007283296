/*
 * Carries only the HandOutInTextTemplateType given at construction, with no other data; only code
 * in this assembly can reassign it.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Configuration;

namespace ElvoTor.Parameters.HandOutInTextTemplates
{
    public class ShowSelectHandOutInTextTemplateParameter : ParameterBase
    {
        public ShowSelectHandOutInTextTemplateParameter(HandOutInTextTemplateType templateType)
        {
            TemplateType = templateType;
        }

        public HandOutInTextTemplateType TemplateType { get; internal set; }
    }
}
