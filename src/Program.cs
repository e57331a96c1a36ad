using System;
using VibeManApp;

namespace VibeManApp
{
    class Program
    {
        static void Main(string[] args)
        {
            var Vibe = new Vibe();

            try
            {
                Vibe.PortOpen();
            }
            catch { }
            
            // Commands are read only when a port passed the probe.
            if (Vibe.IsOpend)
            {
                while (true)
                {
                    var Input = Console.ReadLine();
                    // Only exact "9" and "end" act, and the end of input stops as "end" does; other
                    // input is ignored.
                    if (Input == "9")
                    {
                        Vibe.Vibration();
                    }
                    else if (Input == "end" || Input == null)
                    {
                        break;
                    }
                }
            }

            // This runs whether or not a port was accepted, because PortClose checks IsOpen first.
            Vibe.PortClose();
        }
    }
}
