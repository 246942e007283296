// Stand-in for msiexec.exe (Windows Installer), a host program that this machine does not have.
// It lets the installer's msiexec call run: each call appends its arguments as one line to
// msiexec.log beside this program and ends with exit code 0.
namespace Msiexec
{
    using System;
    using System.IO;

    public static class Program
    {
        public static int Main(string[] args)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "msiexec.log"), string.Join(" ", args) + Environment.NewLine);
            return 0;
        }
    }
}
