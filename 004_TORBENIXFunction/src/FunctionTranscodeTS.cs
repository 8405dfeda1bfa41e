using TORBENIX.Projects;
using TORBENIX.Conversion;
using TORBENIX.Basics;
using TORBENIX.ControlLogic;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// A Simple Converstion from all filetypes from Project to TS
    /// </summary>
    public class FunctionTranscodeTS : FunctionBase
    {
        /// <summary>
        /// Path of the TS file that is written.
        /// </summary>
        private string _outputFilename;
    }
}
