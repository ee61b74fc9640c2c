// Starts the app in the stand-in host and passes each typed line in as the user's input: a number
// taps that item of the screen, "back" goes back. At the end of input it waits until the app is
// idle and exits.
using System;

namespace FormsHost
{
    static class Program
    {
        static int Main()
        {
            Host.Start();
            Host.Invoke(Host.PrintScreen);
            string line;
            while ((line = Console.ReadLine()) != null)
                Host.Command(line.Trim());
            Host.WaitIdle();
            return 0;
        }
    }
}
