using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data; //Library für Datenbank-Tools
using QuadaRix;
using System.Reflection;


namespace QuadaRix.Allgemein
{
    class ClassDataGridTool
    {
        private DataGrid dataGrid;
        
        /// <summary>
        /// Keeps a reference to the grid. All row indexes refer to its Items collection.
        /// </summary>
        public ClassDataGridTool(ref DataGrid dataGrid) {
            this.dataGrid = dataGrid;
        }

        /// <summary>
        /// Colours the row and scrolls it into view, and does nothing if no row container exists.
        /// An out-of-range index is logged and rethrown.
        /// </summary>
        public void doDataGridHighlight(int rowIndex) {
            try {
                DataGridRow rowSelected = myGetGridRow(rowIndex);
                if(rowSelected == null) {
                    return;
                }
                rowSelected.Background = new SolidColorBrush(Colors.Yellow);
                rowSelected.Foreground = new SolidColorBrush(Colors.Navy);
                dataGrid.ScrollIntoView(dataGrid.Items[rowIndex]);
            } catch(Exception myException) {
                if(myException.InnerException != null) {
                    ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, myException.InnerException.Message);
                }
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, myException.Message + "Index:" + rowIndex.ToString() );
                throw;
            }

        }
        private DataGridRow myGetGridRow(int index) {
            // ContainerFromIndex returns null for rows not yet generated; the row is scrolled into
            // view and the layout updated, so that the retry below finds its container.
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            if(row == null) {
                // May be virtualized, bring into view and try again.
                dataGrid.ScrollIntoView(dataGrid.Items[index]);
                dataGrid.UpdateLayout();
                row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }
    }
}
