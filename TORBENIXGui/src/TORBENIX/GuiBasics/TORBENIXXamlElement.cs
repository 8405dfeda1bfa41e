using System.IO;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// A XAML file of the program's templates.
    /// </summary>
    public class TORBENIXXamlElement
    {
        private readonly string file;

        public TORBENIXXamlElement(string file)
        {
            this.file = file;
        }

        public string LoadXaml()
        {
            return File.ReadAllText(file);
        }
    }
}
