using TORBENIX.Basics;
using TORBENIX.DialogData;

namespace TORBENIX.Gui
{
    /// <summary>
    /// What the support request keeps of the customer, and the number of its last request, in
    /// the program's configuration (ProgramPreferences); a value set is saved at once.
    /// </summary>
    public static class Configuration
    {
        public static int SupportFileId
        {
            get { return new ProgramPreferences().SupportFileId; }
            set { ProgramPreferences p = new ProgramPreferences(); p.SupportFileId = value; p.Save(); }
        }

        public static string CustomerFirstName
        {
            get { return new ProgramPreferences().CustomerFirstName; }
            set { ProgramPreferences p = new ProgramPreferences(); p.CustomerFirstName = value; p.Save(); }
        }

        public static string CustomerEmail
        {
            get { return new ProgramPreferences().CustomerEmail; }
            set { ProgramPreferences p = new ProgramPreferences(); p.CustomerEmail = value; p.Save(); }
        }

        /// <summary>
        /// The program's configuration file.
        /// </summary>
        public static string ConfigurationFilePath
        {
            get { return Preferences.ConfigurationFile; }
        }

        public static void Save()
        {
            new ProgramPreferences().Save();
        }
    }
}
