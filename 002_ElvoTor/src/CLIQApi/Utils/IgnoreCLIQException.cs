using System;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Marks a field for which no exception is raised.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IgnoreCLIQException : Attribute
    {
    }
}
