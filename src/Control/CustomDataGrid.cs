/*
 * A DataGrid that raises a Sorted event carrying the sorted column after the base sorting logic
 * has run. The column travels in a small generic EventArgs type nested in the grid.
 */
using System;
using System.Windows.Controls;

namespace Client.Control {
    public class CustomDataGrid : DataGrid {
        public event EventHandler<ValueEventArgs<DataGridColumn>> Sorted;
        
        protected override void OnSorting(DataGridSortingEventArgs eventArgs) {
            base.OnSorting(eventArgs);
            // With no subscribers the event is null, and only the base sort takes place.
            if (Sorted == null)
                return;
            Sorted(this, new ValueEventArgs<DataGridColumn>(eventArgs.Column));
        }

        public class ValueEventArgs<T> : EventArgs {
            public T Value { get; set; }

            public ValueEventArgs(T value) {
                Value = value;
            }
        }
    }
}
