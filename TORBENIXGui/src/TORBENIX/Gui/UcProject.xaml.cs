using System;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.GuiBasics;
using TORBENIX.Gui._1Projects;
using TORBENIX.Projects;
using System.Windows.Threading;
using TORBENIX.Function;

namespace TORBENIX.Gui
{
    /// <summary>
    /// Interaktionslogik für UcProject.xaml
    /// </summary>
    public partial class UcProjects : UserControl
    {
        public UcProjects()
        {
            InitializeComponent();
        }

        public void VisibilityChanged(System.Windows.Visibility v)
        {
            // Collapsing always refreshes the box; showing refreshes only when no project is
            // active.
            if (v == System.Windows.Visibility.Collapsed)
                Session.Instance.GetMainWindow().RefreshProjectBox(CreateDecision.UCPROJECTS_VISIBILITY_COLLAPSED);
            else if (v == System.Windows.Visibility.Visible && Session.Instance.ActiveProject == null)
                Session.Instance.GetMainWindow().RefreshProjectBox(CreateDecision.PROJECT_STATUS_IS_NULL);
        }

        /// <summary>
        /// Checks the Project Selection to decide the correct box to draw!
        /// </summary>
        internal void ProjectBoxDecision()
        {
            // if the active project is null... clearly the projectBoxCur is useless in this context.
            if (Session.Instance.ActiveProject == null)
                Session.Instance.GetMainWindow().ucProjectBoxCur.Visibility = System.Windows.Visibility.Collapsed;
            else
                Session.Instance.GetMainWindow().ucProjectBoxCur.Visibility = System.Windows.Visibility.Visible;
        }

        #region EVENT HANDLERS

        private void UserControl_Loaded(Object sender, RoutedEventArgs e)
        {
            // Subscribed on the first Loaded event only: each further load would add a handler
            // that switches to the project step once more.
            this.Loaded -= UserControl_Loaded;
            this.GotFocus += (object focusSender, RoutedEventArgs re) =>
            {

                Alerts.trace("GotFocus on UserControl");
                Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.PRJ);
            };
        }

        private void BTN_EnableProjectMode_Click(Object sender, RoutedEventArgs e)
        {
            // Turns the project mode on again and unchecks the project radio; no navigation change
            // is made here.
            GlobalPublics.DontShowMainOnProject = false;
            Session.Instance.GetGuiUControl().RadioPRJ.IsChecked = false;
        }
        #endregion
    }
}
