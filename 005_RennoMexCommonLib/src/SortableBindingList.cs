using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// A BindingList that a DataGridView can sort by clicking a column header: the items are
    /// ordered by the value of the column's property.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortProperty;

        protected override bool SupportsSortingCore { get { return true; } }
        protected override bool IsSortedCore { get { return isSorted; } }
        protected override ListSortDirection SortDirectionCore { get { return sortDirection; } }
        protected override PropertyDescriptor SortPropertyCore { get { return sortProperty; } }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // This cast holds only while the list wraps a List<T>, as it does when created with
            // the parameterless constructor. A list built over another IList throws here.
            List<T> items = (List<T>)Items;
            items.Sort(delegate(T x, T y)
            {
                // The values must be mutually comparable. Nulls sort first. List.Sort is not
                // stable, so rows with equal values may change order.
                int result = Comparer<object>.Default.Compare(prop.GetValue(x), prop.GetValue(y));
                return direction == ListSortDirection.Ascending ? result : -result;
            });
            sortProperty = prop;
            sortDirection = direction;
            isSorted = true;
            // A Reset makes a bound grid reload every row.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            // The item order is left as sorted; only the sort state is cleared.
            sortProperty = null;
        }
    }
}
