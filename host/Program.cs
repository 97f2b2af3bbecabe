using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("The game is not yet built: see README.md.");
            return 0;
        }
    }
}
