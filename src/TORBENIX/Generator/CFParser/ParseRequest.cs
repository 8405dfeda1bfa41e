using System.IO;
using System.Text;

namespace TORBENIX.Generator.CFParser
{
    /// <summary>
    /// Reads the identifier of a DVD's IFO file ("DVDVIDEO-VMG" or "DVDVIDEO-VTS").
    /// </summary>
    public class ParseRequest
    {
        private readonly string file;

        public ParseRequest(string file)
        {
            this.file = file;
        }

        public string Identifier { get; private set; }

        public void Parse()
        {
            var id = new byte[12];
            using (var stream = File.OpenRead(file))
                Identifier = Encoding.ASCII.GetString(id, 0, stream.Read(id, 0, id.Length));
        }
    }
}
