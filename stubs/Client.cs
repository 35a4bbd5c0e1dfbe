// Stand-in for the desktop client that the updater updates and starts. Built with mcs into
// Client.exe, together with a Core.cs that holds the version: on each start it adds a line with its
// version and its arguments to started.log beside itself, then exits.
using System;
using System.IO;
using System.Reflection;

static class Client
{
    static void Main(string[] args)
    {
        Assembly self = Assembly.GetExecutingAssembly();
        string log = Path.Combine(Path.GetDirectoryName(self.Location), "started.log");
        File.AppendAllText(log, "Client.exe " + self.GetName().Version + " started, arguments: " + string.Join(" ", args) + Environment.NewLine);
    }
}
