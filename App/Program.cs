using System;

namespace App
{
    /// <summary>The program's start: the composition root (filled in by the start issue).</summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
