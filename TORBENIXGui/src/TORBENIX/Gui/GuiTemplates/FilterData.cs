using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TORBENIX.Gui.GuiTemplates
{
    /// <summary>
    /// An entry of a tag list (DataListBoxItemTemplate): its text, whether it filters, whether it
    /// is shown expanded, and the list that holds it.
    /// </summary>
    public class FilterData
    {
        public string text { get; set; }
        public bool filterActive { get; set; }
        public bool itemExpanded { get; set; }
        public ObservableCollection<FilterData> ownerCollection { get; set; }
    }

    /// <summary>
    /// The entries of a tag list box; as a list of texts, what a recording's metadata keeps of it.
    /// </summary>
    public class ListBoxData : IEnumerable<string>
    {
        public ObservableCollection<FilterData> listItems { get; } = new ObservableCollection<FilterData>();

        public IEnumerator<string> GetEnumerator()
        {
            return listItems.Select(f => f.text).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
