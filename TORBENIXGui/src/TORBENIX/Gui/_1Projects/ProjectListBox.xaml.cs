/*
 * Loads the saved projects on a worker thread, shows them as a sorted list, and opens or deletes
 * the chosen one. RefreshProjectList starts the load. Its completion clones each project's
 * session, sorts by the OrderBy choice and binds the list. Opening starts a new thread that hands
 * the work back to the main window's dispatcher, where ProjectActions.enterProject runs and then
 * either the success path or the invalid-project path follows. ActionController.actionType is set
 * to EnteringProject for the open and restored afterwards from savActionType. Selecting a list
 * item also opens it, unless it is already the active project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.ComponentModel;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;
using System.Windows.Threading;

namespace TORBENIX.Gui._1Projects
{
    /// <summary>
    /// Interaction logic for ProjectList.xaml
    /// </summary>
    public partial class ProjectListBox : UserControl
    {
        public delegate void RefreshProjectListDelegate(List<Project> items);
        /// <summary>
        /// Used to marshal the open steps onto the main window dispatcher. Its object argument
        /// carries the project name on failure and null on success.
        /// </summary>
        public delegate void OpenProjectDelegate(object obj);
        /// <summary>
        /// The sorted, cloned list bound as ListBox.ItemsSource, so list indexes match
        /// ListBox.SelectedIndex. It is null until the first load completes.
        /// </summary>
        List<Project> projectList;
        Int32 selPrjItmIdx = 0;

        public ProjectListBox()
        {
            InitializeComponent();
            // The stored order is applied before any load. If this raises
            // OrderBy_SelectionChanged, projectList is still null, so nothing is sorted.
            OrderBy.SelectedIndex = ProjectActions.ListOrder;
        }

        public void RefreshProjectList()
        {
            // The loading indicator stays visible until the worker completes.
            ListBoxLoading.Visibility = Visibility.Visible;
            // Recordings stay hidden until the list load ends and show again, whether it failed or
            // not, when theirs is the step shown.
            Session.Instance.GetMainWindow().UcRecordings.Visibility = Visibility.Collapsed;
            // DoWork runs on a pool thread. RunWorkerCompleted is raised back on the thread that
            // started the worker, which lets the completion handler touch controls directly.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ListBoxLoading.Visibility = Visibility.Collapsed;
                // A failed load is told; the list keeps its old contents, and the recordings
                // show again as after a load.
                DoRefreshProjectListInThreadResult(e.Result as List<Project>);
            }
            catch (Exception exc)
            {
                UserMsg.ShowError(e.Error != null ? e.Error.Message : exc.Message);
            }
            finally
            {
                // Runs after success or failure. The recordings view, hidden when the load
                // started, comes back only if the recordings step is the current one.
                this.Dispatcher.Invoke((Action)delegate()
                {
                    if (Session.Instance.GetGuiUControl().GetCurrentNav() == GuiUControl.UCNav.REC)
                        Session.Instance.GetMainWindow().UcRecordings.Visibility = Visibility.Visible;
                });
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The project list is read off the UI thread; only the result is handed to the
            // completion handler.
            e.Result = ProjectActions.getProjects();

        }

        /// <summary>
        /// Each project keeps its object, but its Session is replaced by a new one. The new
        /// session's fields are assigned from the old one, each title is cloned, and then the menu
        /// list is initialized. this.projectList is replaced before the loop, so when OrderBy
        /// passes the old list in as items, the loop still walks the old list.
        /// </summary>
        private void DoRefreshProjectListInThreadResult(List<Project> items)
        {
            #region clone
            //This Function Clones main Project List - Needed due to threading
            this.projectList = new List<Project>();
            foreach (Project project in items)
            {
                Session session = new Session(false);
                session.CachingSession = project.Session.CachingSession;
                session.ScreenSetting = project.Session.ScreenSetting;
                session.IconAssignment_dialog = project.Session.IconAssignment_dialog;
                session.IconAssignment_menu = project.Session.IconAssignment_menu;
                session.Content_orginal_menu_id_list = project.Session.Content_orginal_menu_id_list;
                session.panel_category_array = project.Session.panel_category_array;
                session.image_category = project.Session.image_category;
                session.Dot_images = project.Session.Dot_images;
                session.ProjectVersion = project.Session.ProjectVersion;
                session.ProjectName = project.Session.ProjectName;
                session.CachedFolders = project.Session.CachedFolders;

                foreach (Title t in project.Session.Titles)
                {
                    Title title = t.Clone();
                    session.Titles.Add(title);
                }

                session.InitializeMenuList();

                project.Session = session;

                this.projectList.Add(project);
            }
            #endregion

            ListBoxLoading.Visibility = Visibility.Collapsed;
            // Index 0 or any unlisted index sorts by name ascending. Index 1 sorts by modify date
            // and index 2 by create date; both comparisons are negated, so the later project comes
            // first.
            switch (this.OrderBy.SelectedIndex)
            {
                case 0:
                default:
                    this.projectList.Sort(delegate(Project x, Project y)
                    {
                        return x.Name.CompareTo(y.Name);
                    });
                    break;
                case 1:
                    this.projectList.Sort(delegate(Project x, Project y)
                    {
                        return -1 * x.ModifyDate.CompareTo(y.ModifyDate);
                    });
                    break;
                case 2:
                    this.projectList.Sort(delegate(Project x, Project y)
                    {
                        return -1 * x.CreateDate.CompareTo(y.CreateDate);
                    });
                    break;
            }
            ListBox.ItemsSource = this.projectList;
            // The count comes from items, which has the same length as the cloned list.
            Title.Text = "Existing Projects (" + items.Count + ")";
        }

        private void Delete_Click(Object sender, RoutedEventArgs e)
        {
            // With nothing selected, a warning dialog is shown while the list is disabled, and
            // nothing is deleted.
            if (this.ListBox.SelectedIndex == -1)
            {
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = false;
                GuiBasics.Dialog.ShowDialog(Function.Text.NO_PROJECT_SELECTED, Function.Text.NO_PROJECT_SELECTED, Dialog.Icon.WARNING, Dialog.ButtonType.OK);
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = true;
                return;
            }

            Dialog.Button result = TORBENIX.GuiBasics.Dialog.ShowDialog(
                "Delete Project?",
                "Are you sure you want to delete this project:\n" + this.ListBox.SelectedItem.ToString().Replace("TORBENIX.Projects.Project", "") + "?",
                TORBENIX.GuiBasics.Dialog.Icon.QUESTION,
                TORBENIX.GuiBasics.Dialog.ButtonType.YesNo);

            if (result == Dialog.Button.YES)
            {
                // The project name is the item's text with the type-name text removed, the same
                // text that was shown in the question. After the delete, the list is reloaded on
                // the worker.
                ProjectActions.deleteProject(this.ListBox.SelectedItem.ToString().Replace("TORBENIX.Projects.Project", ""));
                RefreshProjectList();
            }
        }

        /// <summary>
        /// Call bac Function for Opening Projects
        /// </summary>
        public void OpenProject(String projectName)
        {
            // The new thread only calls Dispatcher.Invoke. Opening is therefore done on the UI
            // thread, but the caller returns without waiting for it.
            Thread thread1 = new Thread(new ParameterizedThreadStart(OpenProjectInThread));
            thread1.Start(projectName);
        }

        /// <summary>
        /// Opens Project in BackgroundThread
        /// </summary>
        /// <param name="projectName"></param>
        private void OpenProjectInThread(object projectName)
        {

            Session.Instance.GetMainWindow().Dispatcher.Invoke(DispatcherPriority.Normal, new OpenProjectDelegate(DoOpenProjectInThread), projectName);
        }

        /// <summary>
        /// Sets Function Pointer to 'Entering Project Area'
        /// </summary>
        private void DoOpenProjectInThread(Object projectName)
        {
            TORBENIX.GuiBasics.Alerts.trace("open project GUI...................");

            //Backups the Functional Pointer for Later Use
            ActionController.savActionType = ActionController.actionType;

            // and sets the action target to 'EnteringProject'
            ActionController.actionType = ActionController.ActionType.EnteringProject;

            //And Starts Main Event
            if (ProjectActions.enterProject((String)projectName))
            {
                Alerts.trace("calling openProject for '" + projectName + "'");
                Session.Instance.GetMainWindow().Dispatcher.Invoke(DispatcherPriority.Normal, new OpenProjectDelegate(OpenProjectInThreadResult), null);
            }
            else
            {
                Session.Instance.GetMainWindow().Dispatcher.Invoke(DispatcherPriority.Normal, new OpenProjectDelegate(DoOpenProjectInThreadResult), projectName);
            }
        }

        private void OpenProjectInThreadResult(Object obj)
        {
            Session.Instance.GetMainWindow().Dispatcher.Invoke(DispatcherPriority.Normal, new OpenProjectDelegate(DoOpenProjectInThreadResult), null);
        }

        /// <summary>
        /// Open Project in OpenProjectInThread()
        /// call that function instead of this
        /// </summary>
        private void DoOpenProjectInThreadResult(Object obj)
        {

            // A non-null argument is the name of a project that failed to open. The active project
            // and title are cleared, the user may delete that project, and the action type is
            // restored before returning.
            if (obj != null)
            {
                GuiBasics.Dialog.Show(Dialog.DialogType.INVALID_PROJECT);
                GlobalPublics.activeProject = null;
                GlobalPublics.current_selected_dvdTitle = null;

                MessageBoxResult mbr = MessageBox.Show(TORBENIX.Properties.Resources.PBox_deleteInvalid, "Invalid Project", MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (mbr == MessageBoxResult.Yes)
                {
                    ProjectActions.deleteProject(obj.ToString());
                    RefreshProjectList();
                }

                ActionController.actionType = ActionController.savActionType;
                return;

            }

            Session.Instance.GetMainWindow().EndProgressSimulate();
            Session.Instance.GetMainWindow().IntelliStart();
            Session.Instance.GetMainWindow().ucProjectBoxCur.Visibility = System.Windows.Visibility.Visible;

            // Trace: if the saved type was Idle, actionType goes back to Idle. If it was
            // EnteringProject (another open was in progress), actionType stays EnteringProject and
            // the saved type is reset to Idle.
            if (ActionController.savActionType != ActionController.ActionType.EnteringProject)
                ActionController.actionType = ActionController.savActionType;
            else
                ActionController.savActionType = ActionController.ActionType.Idle;

            // With zero titles, the GUI switches to the recordings step and shows a dialog while
            // the list is disabled. The recordings list selection handler is then run with null
            // arguments.
            if (Session.Instance.Titles.Count == 0) //Found no Source!!! Jump to Recordings!!!
            {
                Alerts.ytrace("No Movie Sources Found");
                Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.REC);
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = false;
                GuiBasics.Dialog.Show(Dialog.DialogType.NO_MOVIE_SOURCES);
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = true;
                Session.Instance.GetMainWindow().UcRecordings.recordingsList.ListBox_SelectionChanged(null, null);
            }
            else
            {
                Alerts.ytrace("Movie Sources Found...");
            }
            // The recordings view is refreshed whether or not sources were found.
            Session.Instance.GetMainWindow().UcRecordings.RefreshGui();
        }


        #region Mouse Button Events for Project List Controller
        private void Open_Click(Object sender, RoutedEventArgs e)
        {
            // With no selection, an invalid-data dialog is shown and nothing opens.
            if (this.ListBox.SelectedIndex == -1)
            {
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = false;
                GuiBasics.Dialog.Show(Dialog.DialogType.INVALID_DATA);
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = true;
                return;
            }
            this.selPrjItmIdx = ListBox.SelectedIndex;
            this.OpenProject(this.ListBox.SelectedItem.ToString().Replace("TORBENIX.Projects.Project", ""));
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only an added Project item triggers anything. The selected index is looked up in
            // projectList, which is the bound source, and its name is compared with the active
            // project's name.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is Project)
            {
                string description = ((Project)e.AddedItems[0]).Description;

                if (Session.Instance.ActiveProject == null || projectList.ElementAt(ListBox.SelectedIndex).Name != Session.Instance.ActiveProject.Session.ProjectName)
                {
                    Alerts.debugTrace("selected element is NOT active project and will be opened now.");
                    this.OpenProject(e.AddedItems[0].ToString());
                }
                else
                {
                    Alerts.debugTrace("selected element is active project - not loading again.");
                    // For the already-active project, a changed description is written through
                    // ProjectActions instead of reopening the project.
                    if (!description.Equals(Session.Instance.ActiveProject.Session.ProjectDescription))
                    {
                        ProjectActions.setDescription(ProjectActions.currentAuthor, description);
                    }
                }
                Alerts.debugTrace(e.AddedItems[0].ToString() + " selected -> " + description);

                // The header of the current-project box is set from the first project whose
                // trimmed name equals the selected item's trimmed text. If none matches, the
                // header is left unchanged.
                foreach (Project p in projectList)
                {
                    if (p.Session.ProjectName.Trim().Equals(this.ListBox.SelectedItem.ToString().Trim()))
                    {
                        Session.Instance.GetMainWindow().ucProjectBoxCur.TB_projectTitle.Text = "Current Project: ";
                        Session.Instance.GetMainWindow().ucProjectBoxCur.TB_projectTitle_extra.Text = " " + p.Session.ProjectName.Trim();
                        Session.Instance.GetMainWindow().ucProjectBoxCur.TB_projectTitle_extra.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Detects Key Presses and handles them
        /// </summary>
        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            //When Enter Key is Pressed...Open Selected Project
            if (e.Key == Key.Enter)
                Open_Click(null, null);
        }

        private void OrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The order is kept in the preferences. Before the first load the list is null and a
            // sort change does nothing. After it, the existing list is re-cloned and re-sorted
            // without reloading.
            ProjectActions.ListOrder = OrderBy.SelectedIndex;
            if (this.projectList != null)
                this.DoRefreshProjectListInThreadResult(projectList);
        }
        #endregion
    }
}
