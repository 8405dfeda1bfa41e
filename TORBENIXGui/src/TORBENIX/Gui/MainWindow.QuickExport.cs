using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TORBENIX.Authoring;
using TORBENIX.Function;
using TORBENIX.Gui._0BaseGuis._1TSDialogs;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The quick exports: the dialog that sets them up, and the list that runs a saved one.
    /// </summary>
    public partial class MainWindow
    {
        private QuickExport quickExport;

        /// <summary>
        /// The quick export dialog, a new one once the last was closed.
        /// </summary>
        public QuickExport QuickExport
        {
            get
            {
                if (quickExport == null)
                {
                    quickExport = new QuickExport { Owner = this };
                    quickExport.Closed += (sender, e) => quickExport = null;
                }
                return quickExport;
            }
        }

        public void RefreshQuickExportList()
        {
            QuickExportList.ItemsSource = SaveQuickExport.Load().Select(q => q.NameExport).ToList();
        }

        private void QuickExportList_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshQuickExportList();
        }

        /// <summary>
        /// Runs the quick export and shows its progress on the export step.
        /// </summary>
        private void QuickExportList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            QuickExportSetting quick = SaveQuickExport.Load().FirstOrDefault(q => q.NameExport == (string)QuickExportList.SelectedItem);
            if (quick == null)
                return;
            try
            {
                DiskBurner.Instance.Start(quick);
                Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.FIN);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Quick export", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
