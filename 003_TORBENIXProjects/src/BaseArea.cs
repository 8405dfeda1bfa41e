using System;
using System.Windows;
using System.Xml.Serialization;
using TORBENIX.Basics;

namespace TORBENIX.Projects
{
    /// <summary>
    /// A marked part of a recording (a cut, a chapter or an error).
    /// </summary>
    [Serializable]
    public class BaseArea : ICloneable
    {
        [XmlAttribute]
        public string Name { get; set; }
        public Rect Rectangle { get; set; }
        public Timestamp BeginTimestamp { get; set; }
        public Timestamp EndTimestamp { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A chapter of a recording, from LowerLimit to UpperLimit in seconds.
    /// </summary>
    [Serializable]
    public class Chapter : BaseArea
    {
        public Chapter() { }

        public Chapter(double lowerLimit, double upperLimit)
        {
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
        }

        public double LowerLimit { get; set; }
        public double UpperLimit { get; set; }
    }
}
