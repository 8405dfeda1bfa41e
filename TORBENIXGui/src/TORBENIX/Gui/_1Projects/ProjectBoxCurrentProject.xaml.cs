/*
 * Buttons for the open project: close, save and save-as. Each one passes
 * ProjectActions.currentAuthor to the matching ProjectActions call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;

namespace TORBENIX.Gui._1Projects
{
    /// <summary>
    /// Interaction logic for ProjectBoxCur.xaml
    /// </summary>
    public partial class ProjectBoxCur : UserControl
    {
        public ProjectBoxCur()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // The close call also passes true along with the author.
            ProjectActions.closeProject(ProjectActions.currentAuthor, true);
        }

        public void Save_Click(object sender, RoutedEventArgs e)
        {
            ProjectActions.saveProject(ProjectActions.currentAuthor);
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            ProjectActions.saveProjectAs(ProjectActions.currentAuthor);
        }


        #region Mouse Button Events for Current Project
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //Has UcProject just been activated?
            if ((bool)e.NewValue && e.Property == UserControl.IsVisibleProperty)
            {
            }

        }

        #endregion
    }
}
