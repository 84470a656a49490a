/*
 * Lets a ListView in grid view sort by clicking column headers, through two attached properties: a
 * comparer set on the list and a binding set on each sortable column. Setting the comparer hooks
 * the header-click routed event on the list. Each click passes the column's binding path to the
 * comparer, which moves it to the front of its multi-column order or flips its direction. The
 * comparer is then assigned as the collection view's CustomSort. Subclasses supply Compare and
 * read sortColumns and GetSortColumnList to decide.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Base of the list comparers. sortColumns holds each clicked column (by binding path) with
    /// its direction; GetSortColumnList gives them last clicked first.
    /// </summary>
    public abstract class ListViewCustomComparer : IComparer
    {
        /// <summary>
        /// The values equal ListSortDirection's, so casting between the two keeps the direction.
        /// </summary>
        public enum EnumSortState { ASC = ListSortDirection.Ascending, DESC = ListSortDirection.Descending }

        /// <summary>
        /// Keyed by binding path; a column keeps its entry for as long as the comparer lives.
        /// </summary>
        protected Dictionary<string, ListSortDirection> sortColumns = new Dictionary<string, ListSortDirection>();
        /// <summary>
        /// Holds each path at most once, because AddSort removes a path before inserting it.
        /// </summary>
        private List<string> sortOrder = new List<string>();

        public abstract int Compare(object x, object y);

        public IEnumerable<string> GetSortColumnList()
        {
            // The live list, not a copy: an AddSort during enumeration makes the enumerator throw.
            return sortOrder;
        }

        /// <summary>
        /// A click on the column already first flips its direction; any other column moves to the
        /// front, ascending.
        /// </summary>
        public void AddSort(string column)
        {
            // Example: order [Name] ascending; click Name gives Name descending; click Size gives
            // [Size, Name] with Size ascending; click Name again gives [Name, Size] with Name back
            // to ascending, not its earlier descending.
            if (sortOrder.Count > 0 && sortOrder[0] == column)
                sortColumns[column] = sortColumns[column] == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            else
            {
                // Does nothing when the path is not yet in the list.
                sortOrder.Remove(column);
                sortOrder.Insert(0, column);
                sortColumns[column] = ListSortDirection.Ascending;
            }
        }
    }

    /// <summary>
    /// Sorts a ListView on a column-header click, by the column's SortBindingMember, with the
    /// list's CustomSorter.
    /// </summary>
    public static class ListViewSorter
    {
        public static readonly DependencyProperty SortBindingMemberProperty =
            DependencyProperty.RegisterAttached("SortBindingMember", typeof(BindingBase), typeof(ListViewSorter));

        public static readonly DependencyProperty CustomSorterProperty =
            DependencyProperty.RegisterAttached("CustomSorter", typeof(ListViewCustomComparer), typeof(ListViewSorter),
                new PropertyMetadata(null, OnCustomSorterChanged));

        public static BindingBase GetSortBindingMember(GridViewColumn column)
        {
            return (BindingBase)column.GetValue(SortBindingMemberProperty);
        }

        public static void SetSortBindingMember(GridViewColumn column, BindingBase value)
        {
            column.SetValue(SortBindingMemberProperty, value);
        }

        public static ListViewCustomComparer GetCustomSorter(ListView listView)
        {
            return (ListViewCustomComparer)listView.GetValue(CustomSorterProperty);
        }

        public static void SetCustomSorter(ListView listView, ListViewCustomComparer value)
        {
            listView.SetValue(CustomSorterProperty, value);
        }

        private static void OnCustomSorterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListView listView = (ListView)d;
            // Removing first keeps a replaced comparer from adding a second handler; a new
            // delegate to the same static method counts as equal, so this finds the earlier one.
            listView.RemoveHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
            // Setting the comparer to null leaves the list with no click handler.
            if (e.NewValue != null)
                listView.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
        }

        private static void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            ListView listView = (ListView)sender;
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            // The filler header after the last column has no Column and is skipped.
            if (header == null || header.Column == null)
                return;
            // Only a Binding carries a single path; a column with no such binding, or with another
            // kind of binding, does not sort.
            Binding member = GetSortBindingMember(header.Column) as Binding;
            // Only a ListCollectionView offers CustomSort; other views make the click do nothing.
            ListCollectionView view = CollectionViewSource.GetDefaultView(listView.ItemsSource) as ListCollectionView;
            if (member == null || view == null)
                return;
            ListViewCustomComparer sorter = GetCustomSorter(listView);
            sorter.AddSort(member.Path.Path);
            // Assigning it again makes the view re-sort even when the same comparer is already
            // set, because that comparer's order has changed in place.
            view.CustomSort = sorter;
        }
    }
}
