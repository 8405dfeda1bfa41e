using System;
using System.IO;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The program's state that every window reads: the licence, the product, the main window and
    /// the open project.
    /// </summary>
    public static class GlobalPublics
    {
        public enum modus
        {
            DVDIT_BETA_MODE,
            DVDIT_DEMO_MODE,
            DVDIT_FULL_HD_MODE,
            DVDIT_FULL_SD_MODE
        }

        /// <summary>
        /// The program runs unlicensed, in demo mode.
        /// </summary>
        public static modus licenceType = modus.DVDIT_DEMO_MODE;

        /// <summary>
        /// The registration: none ("00000"), so no licence ID and no owner.
        /// </summary>
        public static readonly string RegID = "00000";
        public static readonly string LicenceID = "";
        public static readonly string Licence_Owner = "";

        public static bool isFullVersion
        {
            get { return licenceType == modus.DVDIT_FULL_HD_MODE || licenceType == modus.DVDIT_FULL_SD_MODE; }
        }

        /// <summary>
        /// The product: its info page ships with the program, beside it.
        /// </summary>
        public static readonly Product currentProduct = new Product
        {
            infoWebsite = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gui", "oemBrowser.html")
        };

        public static MainWindow MainWindow
        {
            get { return Session.Instance.MainWindow; }
        }

        /// <summary>
        /// The open project: ProjectManager's.
        /// </summary>
        public static Project activeProject
        {
            get { return ProjectManager.Current; }
            set { ProjectManager.Current = value; }
        }

        public static Title current_selected_dvdTitle;

        /// <summary>
        /// The projects step is not shown at start: the preferences' project mode is off.
        /// </summary>
        public static bool DontShowMainOnProject
        {
            get { return !new ProjectPreferences().EnableProjectMode; }
            set
            {
                ProjectPreferences preferences = new ProjectPreferences();
                preferences.EnableProjectMode = !value;
                preferences.Save();
            }
        }

        public class Product
        {
            public string infoWebsite;
        }
    }
}
