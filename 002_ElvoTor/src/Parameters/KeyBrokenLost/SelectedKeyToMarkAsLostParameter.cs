/*
 * Carries a single KeysInPossessionListItemAdapter given at construction; it is stored without a
 * null check and can be replaced only within this assembly.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class SelectedKeyToMarkAsLostParameter : ParameterBase
    {
        public SelectedKeyToMarkAsLostParameter(KeysInPossessionListItemAdapter item)
        {
            Item = item;
        }

        public KeysInPossessionListItemAdapter Item { get; internal set; }
    }
}
