using System.Windows;

namespace TORBENIX.Gui._1Projects
{
    /// <summary>
    /// The notes on the third-party software the program uses.
    /// </summary>
    public partial class ExternalSWInformation : Window
    {
        public ExternalSWInformation()
        {
            InitializeComponent();
        }
    }
}
