// The phone: starts the app's MainLauncher activity on the Android stand-in, then reads one command a
// line from standard input (see design.md) and prints what happened and the screen after each.
using System;
using System.Reflection;
using Android.Stub;

namespace DeviceProgram
{
    static class Program
    {
        static int Main()
        {
            var device = Device.Start(Assembly.Load("CyvoNor"));
            Console.Write(device.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                try { Console.Write(device.Execute(line)); }
                catch (DeviceException e) { Console.WriteLine("error: " + e.Message); }
            }
            device.Stop();
            return 0;
        }
    }
}
