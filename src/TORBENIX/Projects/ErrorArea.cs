/*
 * A serializable error area that keeps a name, a PID list and a converted flag beside the BaseArea
 * data, and offers IsConverted as an opacity of 1 or 0 and as a visibility of Visible or Hidden.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

namespace TORBENIX.Projects {
    [System.Serializable]
    public class ErrorArea : BaseArea
    {
        [XmlIgnore]
        private string _name;

        private List<long> _PidList;

        /// <summary>
        /// Hides BaseArea.Name: the getter refreshes _name from base.Name on each read, and the
        /// setter writes both, so through this property the two always agree.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get
            {
                _name = base.Name;
                return this._name;
            }
            set
            {
                base.Name = value;
                this._name = value;
            }
        }

        [XmlIgnore]
        public double IsConvertedAsOpacity
        {
            get { return IsConverted ? 1 : 0; }
        }

        [XmlIgnore]
        public Visibility IsConvertedAsVisibility
        {
            get { return IsConverted ? Visibility.Visible : Visibility.Hidden; }
        }

        [XmlIgnore]
        public bool IsConverted { get; set; }

        /// <summary>
        /// The byte of the recording where the damaged packet starts.
        /// </summary>
        public long Begin { get; set; }

        public ErrorArea()
            : base()
        {
        }

        [XmlArray]
        public List<long> PidList
        {
            get { return _PidList; }
            set { _PidList = value; }
        }

        [XmlIgnore]
        public List<long> CheckedTracks { get; set; }

        /// <summary>
        /// The copy shares the PidList and CheckedTracks list objects with this area, so a change
        /// to either list shows in both areas.
        /// </summary>
        public override object Clone()
        {
            ErrorArea ea = new ErrorArea();
            ea.PidList = _PidList;
            ea.Rectangle = this.Rectangle;
            ea.Name = this.Name;
            ea.BeginTimestamp = this.BeginTimestamp;
            ea.EndTimestamp = this.EndTimestamp;
            ea.CheckedTracks = CheckedTracks;

            return ea;
        }

    }
}
