using System.Collections.Generic;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    /// <summary>
    /// Overrides no step, so tracks run through FunctionCutBase's defaults.
    /// </summary>
    public class FunctionCutTechnisat : FunctionCutBase
    {
        private TechnisatExportMode _mode;

        private List<string> _exportedTsFiles;

        private string _curMfpFile;

        private VideoTrackList _tracks;

        private bool _recodeFilename;
    }
}
