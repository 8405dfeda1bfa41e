using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Gui._0BaseGuis;

namespace TORBENIX.Gui
{
    public class GuiUControl
    {
        public Button BtnUndo;
        public Button BtnRedo;
        public RadioButton RadioPRJ;
        public RadioButton RadioREC;
        public RadioButton RadioMETA;
        public RadioButton RadioMENU;
        public RadioButton RadioFIN;
        public ListBox QuickExportList;
        public HelpWnd HelpWindow;

        private UCNav activeNav;
        private List<bool> savedNavStates;

        public void UndoIsEnabled(bool isEnabled)
        {
            BtnUndo.Dispatcher.Invoke((Action)delegate() { BtnUndo.IsEnabled = isEnabled; });
        }

        public void RedoIsEnabled(bool isEnabled)
        {
            BtnRedo.Dispatcher.Invoke((Action)delegate() { BtnRedo.IsEnabled = isEnabled; });
        }

        public void ChangeUControl(UCNav currentNav)
        {

#if DEBUG
            NavigationMgr.Instance.AddMark("GuiUControl.ChangeUControl(" + currentNav + ")");
#endif
            HelpWindow.Visibility = Visibility.Collapsed;

            this.activeNav = currentNav;

            RadioPRJ.IsChecked =    currentNav == UCNav.PRJ;
            RadioREC.IsChecked =    currentNav == UCNav.REC;
            RadioMETA.IsChecked =   currentNav == UCNav.META;
            RadioMENU.IsChecked =   currentNav == UCNav.MENU;
            RadioFIN.IsChecked =    currentNav == UCNav.FIN;

            MainWindow mainWindow = Session.Instance.GetMainWindow();

            mainWindow.UcProjects.Visibility = (currentNav == UCNav.PRJ) ? Visibility.Visible : Visibility.Collapsed;
            mainWindow.UcRecordings.Visibility = (currentNav == UCNav.REC) ? Visibility.Visible : Visibility.Collapsed;
            mainWindow.UcMetadata.Visibility = (currentNav == UCNav.META) ? Visibility.Visible : Visibility.Collapsed;
            mainWindow.ucMenus.Visibility = (currentNav == UCNav.MENU) ? Visibility.Visible : Visibility.Collapsed;
            mainWindow.UcFinalize.Visibility = (currentNav == UCNav.FIN) ? Visibility.Visible : Visibility.Collapsed;
            mainWindow.UcProcess.Visibility = (currentNav == UCNav.PROCESS) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// sets the condition, that the current project could not be successfully loaded
        /// </summary>
        public void ApplyGuiForUnloadedProject()
        {
            this.activeNav = UCNav.PROCESS;

            RadioREC.IsChecked = false;
            RadioMETA.IsChecked = false;
            RadioMENU.IsChecked = false;
            RadioFIN.IsChecked = false;

            MainWindow mainWindow = Session.Instance.GetMainWindow();

            mainWindow.UcRecordings.Visibility = Visibility.Collapsed;
            mainWindow.UcMetadata.Visibility = Visibility.Collapsed;
            mainWindow.ucMenus.Visibility = Visibility.Collapsed;
            mainWindow.UcFinalize.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Disables Menu Buttons... used in Threaded project opening
        /// </summary>
        public void DisableNav()
        {
            savedNavStates = new List<bool>();
            savedNavStates.Add(RadioPRJ.IsEnabled);
            savedNavStates.Add(RadioREC.IsEnabled);
            savedNavStates.Add(RadioMETA.IsEnabled);
            savedNavStates.Add(RadioMENU.IsEnabled);
            savedNavStates.Add(RadioFIN.IsEnabled);
            RadioPRJ.IsEnabled = false;
            RadioREC.IsEnabled = false;
            RadioMETA.IsEnabled = false;
            RadioMENU.IsEnabled = false;
            RadioFIN.IsEnabled = false;
        }

        public void ReEnableNav()
        {
            if (savedNavStates != null)
            {
                RadioPRJ.IsEnabled = savedNavStates.ElementAt(0);
                RadioREC.IsEnabled = savedNavStates.ElementAt(1);
                RadioMETA.IsEnabled = savedNavStates.ElementAt(2);
                RadioMENU.IsEnabled = savedNavStates.ElementAt(3);
                RadioFIN.IsEnabled = savedNavStates.ElementAt(4);
            }
        }

        /// <summary>
        /// Returns Current Screen Nav Buttons are Targeting
        /// </summary>
        /// <returns></returns>
        public UCNav GetCurrentNav()
        {
            return this.activeNav;
        }

        public void RefreshCurrentUcGui()
        {
            MainWindow mainWindow = Session.Instance.GetMainWindow();

            switch (this.activeNav)
            {
                case UCNav.PRJ:
                    {
                        break;
                    }
                case UCNav.REC:
                    {
                        mainWindow.UcRecordings.RefreshGui();
                        break;
                    }
                case UCNav.META:
                    {
                        break;
                    }
                case UCNav.MENU:
                    {
                        break;
                    }

                case UCNav.FIN:
                    {
                        break;
                    }

                case UCNav.PROCESS:
                    {
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        public enum UCNav
        {
            PRJ = 0,
            REC = 1,
            META = 2,
            MENU = 3,
            FIN = 4,
            PROCESS = 5,
        }
    }
}
