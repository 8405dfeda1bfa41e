using System.Collections.ObjectModel;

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
}
