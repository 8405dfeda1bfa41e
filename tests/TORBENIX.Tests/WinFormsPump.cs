using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TORBENIX.Tests
{
    /// <summary>Runs the WinForms message loop of the test thread until a condition holds.</summary>
    public static class WinFormsPump
    {
        public static bool Until(Func<bool> condition, int milliseconds = 3000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }
}
