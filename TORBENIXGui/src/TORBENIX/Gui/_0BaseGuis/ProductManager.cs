using System;
using System.IO;

namespace TORBENIX.Gui._0BaseGuis
{
    /// <summary>
    /// The products and the licence state that the pages follow. The program runs unlicensed
    /// (GlobalPublics.licenceType): its licence is never valid, and it runs in demo mode.
    /// </summary>
    public class ProductManager
    {
        public const string BluRayFormateName = "Blu-ray";
        public const string DvdFormateName = "DVD";

        private static readonly ProductManager instance = new ProductManager();

        public static ProductManager Instance
        {
            get { return instance; }
        }

        public Licence License { get; } = new Licence();

        public class Licence
        {
            public event ErrorEventHandler LicenceCheckFaild;
            public event EventHandler LicenceCheckDone;

            public bool LicenceValid
            {
                get { return GlobalPublics.isFullVersion; }
            }

            public bool IsDemoMode
            {
                get { return GlobalPublics.licenceType == GlobalPublics.modus.DVDIT_DEMO_MODE; }
            }
        }
    }
}
