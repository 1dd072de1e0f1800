using System;

namespace QuadaRix.Pages
{
    /// <summary>
    /// One row of the hour-sheet grid of PageStdZettelNeu; the property names are the column
    /// names of StdZtl (Class_Sql_StdZtl_Columns) the grid binds to.
    /// </summary>
    public class ClassRow_DataGrid
    {
        public string strID { get; set; }
        public string DZtAftNr { get; set; }
        public string DZtKstNr { get; set; }
        public string DZtStd { get; set; }
        public string DZtStdB { get; set; }
        public string DZtNtz { get; set; }
        public string HZtDt { get; set; }
        /// <summary>
        /// AftAbgBericht of the row's order, remembered when the row is checked.
        /// </summary>
        public DateTime HZtDt_abgerechnetBericht { get; set; }
    }
}
