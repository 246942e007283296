using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Stand-in: the command set of the CLIQ programming device is not in the program's source.
    /// The device holds the master C-Key in its system key port, as the demo login has it, and
    /// hands out new task marks counted up from 1 in each run of the program.
    /// </summary>
    public class CLIQAPIGetNewTaskMarkCommand
    {
        private static short lastTaskMark;

        public CLIQAPIGetNewTaskMarkCommand()
        {
        }

        public short Send(CLIQAPIPDPort pdPort)
        {
            return ++lastTaskMark;
        }
    }
}
