/*
 * Pairs the result of sending a task to a CKey with its task mark; the constructor fills both, and
 * the public setters let either be changed later.
 */
using ElvoTor.CLIQApi.Types;



namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// データモデルの該当コマンドを参照してください。
    /// </summary>
    public class CLIQAPIWriteTaskToCKeyResultInformation
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult result, int taskMark)
        {
            Result = result;
            TaskMark = taskMark;
        }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public int TaskMark { get; set; }

        /// <summary>
        /// データモデルの該当コマンドを参照してください。
        /// </summary>
        public CLIQAPISendCKeyTaskResult Result { get; set; }
    }
}
