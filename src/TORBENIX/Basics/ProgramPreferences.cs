namespace TORBENIX.Basics
{
    using TORBENIX.DialogData;

    /// <summary>
    /// The program's folders (output, temp, authoring), the addresses of the update service and
    /// the order service, the accepted terms of use and the support request's upload address and
    /// customer data. The project folder is ProjectPreferences.BaseFolder.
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

        /// <summary>
        /// The FTP folder the support requests are sent to (ftp://host:port/folder/); empty means
        /// that they are queued until one is set.
        /// </summary>
        public string SupportUpload
        {
            get { return Section.SupportUpload; }
            set { Section.SupportUpload = value; }
        }

        /// <summary>
        /// The number of the last support request, and the customer's name and e-mail address
        /// that the support request keeps.
        /// </summary>
        public int SupportFileId
        {
            get { return Section.SupportFileId; }
            set { Section.SupportFileId = value; }
        }

        public string CustomerFirstName
        {
            get { return Section.CustomerFirstName; }
            set { Section.CustomerFirstName = value; }
        }

        public string CustomerEmail
        {
            get { return Section.CustomerEmail; }
            set { Section.CustomerEmail = value; }
        }

        /// <summary>
        /// Whether the recordings are scanned for errors once imported, and whether their
        /// streams are demuxed at their format check.
        /// </summary>
        public bool AnalyseOnImport
        {
            get { return Section.AnalyseOnImport; }
            set { Section.AnalyseOnImport = value; }
        }

        public bool AnalyseOnErrorDoDemux
        {
            get { return Section.AnalyseOnErrorDoDemux; }
            set { Section.AnalyseOnErrorDoDemux = value; }
        }

        /// <summary>
        /// The addresses of the device descriptions of the UPnP media servers that the import
        /// lists, separated by ';'.
        /// </summary>
        public string UpnpDevices
        {
            get { return Section.UpnpDevices; }
            set { Section.UpnpDevices = value; }
        }

        /// <summary>
        /// The address of the online movie database that the metadata step asks (see
        /// TheMovieDb); empty means that it asks none.
        /// </summary>
        public string MetadataService
        {
            get { return Section.MetadataService; }
            set { Section.MetadataService = value; }
        }

        /// <summary>
        /// The width of the recordings column of the metadata step; 0 leaves it to the list.
        /// </summary>
        public double RecordingColumnWidth
        {
            get { return Section.RecordingColumnWidth; }
            set { Section.RecordingColumnWidth = value; }
        }

        /// <summary>
        /// The disc writers that the export lists, each a folder, separated by ';'.
        /// </summary>
        public string DiscWriters
        {
            get { return Section.DiscWriters; }
            set { Section.DiscWriters = value; }
        }
    }
}
