/*
 * Decides whether an electronic key counts as programmed. The key must be in Functional
 * programming mode and have a positive CLIQGroup and CLIQUID.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Utils.Keys
{
    public class ElectronicKeyUtils
    {
        public bool IsProgrammed(ElectronicKey electronicKey)
        {
            if (electronicKey.ProgrammedMode != CLIQApi.Types.CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            // Zero counts as unset here, just like negative values.
            if (electronicKey.CLIQGroup <= 0)
            {
                return false;
            }

            if (electronicKey.CLIQUID <= 0)
            {
                return false;
            }

            return true;
        }
    }
}
