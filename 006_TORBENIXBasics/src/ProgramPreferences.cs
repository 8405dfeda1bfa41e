namespace TORBENIX.Basics
{
    using TORBENIX.DialogData;

    /// <summary>
    /// The program's folders (output, temp, authoring), the addresses of the update service and
    /// the order service and the accepted terms of use. The project folder is ProjectPreferences.BaseFolder.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class ProgramPreferences : Preferences
    {
        private ProgramSection Section;

        public ProgramPreferences()
            : base()
        {
            mainSectionGroup.Sections.Add("Program", new ProgramSection());
            Section = mainSectionGroup.Sections["Program"] as ProgramSection;
            Save();
        }

        public string OutputFolder
        {
            get { return Section.OutputFolder; }
            set { Section.OutputFolder = value; }
        }

        public string TempFolder
        {
            get { return Section.TempFolder; }
            set { Section.TempFolder = value; }
        }

        public string AuthoringFolder
        {
            get { return Section.AuthoringFolder; }
            set { Section.AuthoringFolder = value; }
        }

        public string TempAuthoringFolder
        {
            get { return Section.TempAuthoringFolder; }
            set { Section.TempAuthoringFolder = value; }
        }

        /// <summary>
        /// The address the update check asks; empty means no update service.
        /// </summary>
        public string UpdateService
        {
            get { return Section.UpdateService; }
            set { Section.UpdateService = value; }
        }

        /// <summary>
        /// The address of the vendor's order service, which the product manager asks to check an
        /// order and to send a demo request.
        /// </summary>
        public string OrderService
        {
            get { return Section.OrderService; }
            set { Section.OrderService = value; }
        }

        public bool TermsAccepted
        {
            get { return Section.TermsAccepted; }
            set { Section.TermsAccepted = value; }
        }
    }
}
