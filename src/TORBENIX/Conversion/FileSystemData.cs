using System;

namespace TORBENIX.Conversion
{
    /// <summary>One entry of a receiver folder as <see cref="MediaFileProtocol.GetFolder"/> lists it.</summary>
    public class FileSystemData
    {
        public FileSystemData(Int32 id, String idText, String name)
        {
            Id = id;
            IdText = idText;
            Name = name;
        }

        /// <summary>The number the receiver knows the recording by (for GetRecord and DeleteRecord).</summary>
        public Int32 Id { get; private set; }

        public String IdText { get; private set; }

        public String Name { get; private set; }
    }
}
