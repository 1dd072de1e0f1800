/*
 * Builds a WPF flow-document Table of overtime records read through OleDb. myFillTable runs the
 * overtime query from Class_Sql_Berichte on the connection from ClassStaticDB. It puts a header
 * row from getRowHdr, one six-cell row per record and a footer from getRowFooter into a single
 * TableRowGroup. Errors while reading are shown and logged rather than thrown, and the reader,
 * command and connection are released in finally.
 */
using System;
using System.Data;
using System.Data.OleDb;
using QuadaRix.SQL;
using System.Windows;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Documents;
using QuadaRix.db;


namespace QuadaRix.Berichte
{
    /// <summary>
    /// Erzeugt die Tabelle der Überstunden der Mitarbeiter.
    /// </summary>
    class ClassBericht_Ueber_Std
    {
        
        /// <summary>
        /// Text placed in the footer cell to mark the end of the table.
        /// </summary>
        private const String strEndeTabelle = "***";


        /// <summary>
        /// Returns the table even after a caught read error; the row group is then never attached,
        /// so the table has columns but no rows.
        /// </summary>
        public Table myFillTable()
        {
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = ClassStaticDB.getConnection();
            cmd.CommandType = CommandType.Text;

            cmd.CommandText = Class_Sql_Berichte.get_Select_Ueberstunden();

            OleDbDataReader rdr = cmd.ExecuteReader();
            Table myTable = new Table();

            int i = 0;
            for (i = 0; i < 7; ++i)
            {
                myTable.Columns.Add(new TableColumn());
            }
            
            // Star widths are relative shares, e.g. the second column (25) gets 2.5 times the
            // width of the first (10).
            myTable.Columns[0].Width = new GridLength(10, GridUnitType.Star);
            myTable.Columns[1].Width = new GridLength(25, GridUnitType.Star);
            myTable.Columns[2].Width = new GridLength(8, GridUnitType.Star);
            myTable.Columns[3].Width = new GridLength(8, GridUnitType.Star);
            myTable.Columns[4].Width = new GridLength(6, GridUnitType.Star);
            myTable.Columns[5].Width = new GridLength(6, GridUnitType.Star);
        
            TableRowGroup myRowGroup = new TableRowGroup();
            TableRow row = getRowHdr();
            myRowGroup.Rows.Add(row);
            
            // The counter is reused as the data-row index for striping, so the header row is not
            // counted.
            i = 0;
            try
            {
                while (rdr.Read())
                {

                    TableRow tr = new TableRow();
                    TableCell th = new TableCell();

                    // Cells follow the reader's column order 0 to 5; a DBNull value becomes an
                    // empty string through ToString.
                    Paragraph para = new Paragraph(new Run(rdr[0].ToString()));
                    th.Blocks.Add(para);
                    tr.Cells.Add(th);

                    th = new TableCell();
                    para = new Paragraph(new Run(rdr[1].ToString()));
                    th.Blocks.Add(para);
                    tr.Cells.Add(th);

                    th = new TableCell();
                    para = new Paragraph(new Run(rdr[2].ToString()));
                    th.Blocks.Add(para);
                    tr.Cells.Add(th);


                    th = new TableCell();
                    para = new Paragraph(new Run(rdr[3].ToString()));
                    th.Blocks.Add(para);
                    tr.Cells.Add(th);

                    th = new TableCell();
                    para = new Paragraph(new Run(rdr[4].ToString()));
                    th.Blocks.Add(para);
                    tr.Cells.Add(th);

                    th = new TableCell();
                    para = new Paragraph(new Run(rdr[5].ToString()));
                    th.Blocks.Add(para);
                    tr.Cells.Add(th);

                    // An even index gives PowderBlue and an odd one Ivory, so the first data row
                    // (i = 0) is blue and the second is ivory.
                    if (i % 2 == 0)
                    {
                        tr.Background = Brushes.PowderBlue;
                    }
                    else
                    {
                        tr.Background = Brushes.Ivory;
                    }
                    i++;
                    myRowGroup.Rows.Add(tr);
                }
                // The footer is added after the group is attached, and it still ends up as the
                // group's last row because the table holds that same group object.
                myTable.RowGroups.Add(myRowGroup);
                row = getRowFooter();
                myRowGroup.Rows.Add(row);
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler bei der Table-Erstellung");
                ClassLogger.Log(this.ToString(),  MethodInfo.GetCurrentMethod().Name.ToString(), ex.Message);
            }
            finally
            {
                // Runs after success or a caught error, releasing the reader and command before
                // the shared connection is closed.
                rdr.Dispose();
                cmd.Dispose();
                ClassStaticDB.closeConnection();
            }
            return myTable;
        }

        
        /// <summary>
        /// The array from ClassTexte.getHdrNamen_UeberStd needs at least six entries, one per data
        /// column, or indexing throws.
        /// </summary>
        public TableRow getRowHdr()
        {
            String[] mySpaltenNamen = ClassTexte.getHdrNamen_UeberStd();
            TableRow tr = new TableRow();
            TableCell th = new TableCell();

            Paragraph para = new Paragraph(new Run(mySpaltenNamen[0]));
            th.Blocks.Add(para);
            tr.Cells.Add(th);

            th = new TableCell();
            para = new Paragraph(new Run(mySpaltenNamen[1]));
            th.Blocks.Add(para);
            tr.Cells.Add(th);

            th = new TableCell();
            para = new Paragraph(new Run(mySpaltenNamen[2]));
            th.Blocks.Add(para);
            tr.Cells.Add(th);


            th = new TableCell();
            para = new Paragraph(new Run(mySpaltenNamen[3]));
            th.Blocks.Add(para);
            tr.Cells.Add(th);

            th = new TableCell();
            para = new Paragraph(new Run(mySpaltenNamen[4]));
            th.Blocks.Add(para);
            tr.Cells.Add(th);

            th = new TableCell();
            para = new Paragraph(new Run(mySpaltenNamen[5]));
            th.Blocks.Add(para);
            tr.Cells.Add(th);

            return tr;
        }



        /// <summary>
        /// Builds one cell that spans the first two columns, and leaves the remaining columns of
        /// the footer empty.
        /// </summary>
        private TableRow getRowFooter()
        {
            TableRow tr = new TableRow();
            TableCell th = new TableCell();
            th.ColumnSpan = 2;
            Paragraph para = new Paragraph(new Run(strEndeTabelle));
            th.Blocks.Add(para);
            tr.Cells.Add(th);
            return tr;
        }
    }
}
