using System.Windows;
using TORBENIX.Basics;


namespace TORBENIX.Gui
{
    public partial class App : Application
    {
        /// <summary>
        /// Left empty; the generated Main calls InitializeComponent after construction.
        /// </summary>
        public App()
        {
        }
    }
}
