/*
 * Code-behind of a list template: its delete button drops the bound item from the collection that
 * the item names as its owner, and a helper finds the nearest visual ancestor of a given type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TORBENIX.Gui.GuiTemplates
{
	public partial class DataListBoxCode
    {
	    /// <summary>
	    /// Creates a DataListBoxCode
	    /// </summary>
	    public DataListBoxCode()
		{
			InitializeComponent();
		}

		private DependencyObject GetNextVisualParentOfType(DependencyObject startObject, System.Type type)
		{
			DependencyObject parent = VisualTreeHelper.GetParent(startObject);

			// Null at the tree's root means no ancestor matched.
			if (parent == null) return parent;
			if (type.IsInstanceOfType(parent))
			{
				return parent;
			}
			else
				return this.GetNextVisualParentOfType(parent, type);
		}

		private void cmdDelete_Clicked(object sender, RoutedEventArgs e)
		{
			FilterData item = (FilterData) ((FrameworkElement) sender).DataContext;

			item.ownerCollection.Remove(item);
		}
	}
}
