/*
 * Reads, checks, writes and renumbers customer records in a database over OleDb, and renders the
 * customer list as a WPF FlowDocument for printing. One record field, satz, holds whatever
 * myLoadRecord_UniqeKey last produced, and the name and address getters read from it, so they show
 * an empty record after a failed or unmatched load. Every database method takes the shared
 * connection from ClassStaticDB and closes it again before returning, so no connection stays open
 * between calls. SQL text comes from Class_Sql_Kunde and the order-related Class_Sql_ types, and
 * write results come back as ClassMyLib.myRC values.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using gh_lib;
using QuadaRix.Berichte;
using QuadaRix.db;
using QuadaRix.SQL;

namespace QuadaRix
{
    class ClassKunde
    {
        /// <summary>
        /// Current record; it is replaced wholesale with a fresh empty s_satz whenever a load finds
        /// nothing or fails.
        /// </summary>
        private Class_Sql_Kunde.s_satz satz;

        private const String kHinweis = "Hinweis";

        private ClassMyLib myLib = new ClassMyLib();

        public ClassKunde()
        {
            myInit();
        }

        /// <summary>
        /// The load's boolean result is not kept, so a customer that is not found shows only as an
        /// empty record with default fields.
        /// </summary>
        public ClassKunde(Class_Sql_Kunde.s_key keyKnd)
        {
            myInit();
            myLoadRecord_UniqeKey(keyKnd);
        }

        public String getKndNNm()
        {
            return satz.StrKndNNm;
        }

        public String getKndVNm()
        {
            return satz.StrKndVNm;
        }

        /// <summary>
        /// Gives satz and its key fresh values so the getters and myLoadRecord_UniqeKey always
        /// start from an initialised record.
        /// </summary>
        private void myInit()
        {
            satz = new Class_Sql_Kunde.s_satz();
            satz.keyKnd = new Class_Sql_Kunde.s_key();
        }

        /// <summary>
        /// Runs the unfiltered list query, fills a DataTable and closes the connection; the
        /// returned table no longer needs the connection.
        /// </summary>
        public DataTable myListTable()
        {
            String strSql = Class_Sql_Kunde.getSqlQry();
            DataTable myTable = myLib.doFillDataTable(ClassStaticDB.getConnection(), strSql);
            ClassStaticDB.closeConnection();
            return myTable;
        }

        /// <summary>
        /// Counts rows for the customer number; any count above zero means present, so duplicates
        /// also return true.
        /// </summary>
        public Boolean istKundeVorhanden(long lKdNr)
        {
            String strSql = Class_Sql_Kunde.getQryCount() + Class_Sql_Kunde.getSqlWhereKdNr(lKdNr);
            long lAnzahl = myLib.doGetScalarLong(ClassStaticDB.getConnection(), (OleDbTransaction)null, strSql);
            ClassStaticDB.closeConnection();
            if (lAnzahl > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the raw count rather than a flag: 0 means the key is free, 1 means it exists,
        /// more than 1 means it is already duplicated. The key is passed by ref but is not changed
        /// here.
        /// </summary>
        public int myChkDuplicateKey(ref Class_Sql_Kunde.s_key keyKnd)
        {
            String strSql = Class_Sql_Kunde.getQryCount() + Class_Sql_Kunde.getSqlWhere(keyKnd);
            int iAnzahl = myLib.doGetCount(ClassStaticDB.getConnection(), (OleDbTransaction)null, strSql);
            ClassStaticDB.closeConnection();
            return iAnzahl;
        }

        /// <summary>
        /// Next free customer number is the current maximum plus one, e.g. a maximum of 41 gives
        /// 42.
        /// </summary>
        public long myGetMaxKey()
        {
            String strSql = Class_Sql_Kunde.getQryMax();
            long lMax = ClassStaticDB.doGetMax(ClassStaticDB.getConnection(), null, strSql) + 1;
            ClassStaticDB.closeConnection();
            return lMax;
        }

        /// <summary>
        /// Builds the INSERT from the record and hands it, with the list query, to
        /// Class_Sql_update; any error detail comes back through ex.
        /// </summary>
        public ClassMyLib.myRC myInsert(ref Class_Sql_Kunde.s_satz satz, ref Exception ex)
        {
            Class_Sql_update mySqlUpdate = new Class_Sql_update();
            String strSql = Class_Sql_Kunde.getSqlInsert(ref satz);
            return mySqlUpdate.myInsert(Class_Sql_Kunde.getSqlQry(), strSql, ref ex);
        }

        /// <summary>
        /// Same path as myInsert, but with the UPDATE statement built from the record.
        /// </summary>
        public ClassMyLib.myRC myUpdate(ref Class_Sql_Kunde.s_satz satz, ref Exception ex)
        {
            Class_Sql_update mySqlUpdate = new Class_Sql_update();
            String strSql = Class_Sql_Kunde.getSqlUpdate(ref satz);
            return mySqlUpdate.myUpdate(Class_Sql_Kunde.getSqlQry(), strSql, ref ex);
        }

        /// <summary>
        /// Moves a customer to a new number inside one transaction: inserts a copy under newKey,
        /// repoints orders, sub-orders and top-level orders from the old number, then deletes the
        /// old row. The insert comes first and the delete last, so the new number exists before
        /// dependent rows move to it. Because satz is passed by ref, its key is left set to newKey
        /// even when the rename fails.
        /// </summary>
        public ClassMyLib.myRC myRename(ref Class_Sql_Kunde.s_satz satz, Class_Sql_Kunde.s_key newKey)
        {
            // Placeholder for the ref parameter of doDbUpdate; its contents are not passed back to
            // the caller.
            Exception ex = new Exception();
            Boolean bCommit = false;
            // The old key must be captured before satz.keyKnd is overwritten, because every later
            // step still targets the old number.
            Class_Sql_Kunde.s_key oldKey = satz.keyKnd;
            OleDbConnection myConn = ClassStaticDB.getConnection();
            OleDbTransaction myTrans = myConn.BeginTransaction();
            try
            {
                satz.keyKnd = newKey;
                String strSql = Class_Sql_Kunde.getSqlInsert(ref satz);
                // Each step must return exactly the expected myRC value; anything else returns
                // Error with bCommit still false, so finally rolls back.
                if (myLib.doDbUpdate(myConn, myTrans, Class_Sql_Kunde.getSqlQry(), strSql, ClassMyLib.mySQLfunction.Insert, ref ex) != ClassMyLib.myRC.Inserted)
                {
                    bCommit = false;
                    return ClassMyLib.myRC.Error;
                }

                // Each dependent table is updated only when rows reference the old number, since a
                // result other than Updated counts as failure and would abort the whole rename.
                String strCount = Class_Sql_Auftrag.getQryCount() + " where " + Class_Sql_AuftragAllg.getSqlWhereKdNr(oldKey);
                if (myLib.doGetCount(ClassStaticDB.getConnection(), myTrans, strCount) > 0)
                {
                    strSql = Class_Sql_Auftrag.getSqlRenameKunde(oldKey.lKndNr, newKey.lKndNr);
                    if (myLib.doDbUpdate(myConn, myTrans, Class_Sql_AuftragAllg.getSqlQry(Class_Sql_AuftragAllg.e_QryTable.select_Aft), strSql, ClassMyLib.mySQLfunction.Update, ref ex) != ClassMyLib.myRC.Updated)
                    {
                        bCommit = false;
                        return ClassMyLib.myRC.Error;
                    }
                }

                strCount = Class_Sql_UnterAuftrag.getQryCount() + " where " + Class_Sql_AuftragAllg.getSqlWhereKdNr(oldKey);
                if (myLib.doGetCount(ClassStaticDB.getConnection(), myTrans, strCount) > 0)
                {
                    strSql = Class_Sql_UnterAuftrag.getSqlRenameKunde(oldKey.lKndNr, newKey.lKndNr);
                    if (myLib.doDbUpdate(myConn, myTrans, Class_Sql_UnterAuftrag.getSqlQry(), strSql, ClassMyLib.mySQLfunction.Update, ref ex) != ClassMyLib.myRC.Updated)
                    {
                        bCommit = false;
                        return ClassMyLib.myRC.Error;
                    }
                }

                // Top-level orders are counted with doGetScalarLong on the transaction's own
                // connection instead of doGetCount.
                strSql = Class_Sql_OberAuftrag.getQryCount() + Class_Sql_OberAuftrag.getSqlWhereKdNr(oldKey.lKndNr);
                if (myLib.doGetScalarLong(myConn, myTrans, strSql) > 0)
                {
                    strSql = Class_Sql_OberAuftrag.getSqlRenameKunde(oldKey.lKndNr, newKey.lKndNr);
                    if (myLib.doDbUpdate(myConn, myTrans, Class_Sql_Kunde.getSqlQry(), strSql, ClassMyLib.mySQLfunction.Update, ref ex) != ClassMyLib.myRC.Updated)
                    {
                        bCommit = false;
                        return ClassMyLib.myRC.Error;
                    }
                }

                strSql = Class_Sql_Kunde.getSqlDelete(oldKey.lKndNr);
                if (myLib.doDbUpdate(myConn, myTrans, Class_Sql_Kunde.getSqlQry(), strSql, ClassMyLib.mySQLfunction.Delete, ref ex) != ClassMyLib.myRC.Deleted)
                {
                    bCommit = false;
                    return ClassMyLib.myRC.Error;
                }

                // Reached only after every step succeeded; this is the only place that lets
                // finally commit.
                bCommit = true;
            }
            catch (Exception exRename)
            {
                // Any exception is logged and mapped to Error; finally still rolls back and closes
                // the connection.
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, exRename.Message);
                return ClassMyLib.myRC.Error;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the transaction is
                // always either committed or rolled back.
                if (bCommit)
                    myTrans.Commit();
                else
                    myTrans.Rollback();
                ClassStaticDB.closeConnection();
            }
            return ClassMyLib.myRC.Updated;
        }

        /// <summary>
        /// Returns true only when exactly one row matches. With no connection, or zero rows, or a
        /// failure while mapping columns, satz becomes an empty record and the result is false.
        /// More than one row throws, and that exception is logged and rethrown to the caller.
        /// </summary>
        public Boolean myLoadRecord_UniqeKey(Class_Sql_Kunde.s_key key)
        {
            OleDbConnection myConn = ClassStaticDB.getConnection();
            if (myConn == null)
            {
                satz = new Class_Sql_Kunde.s_satz();
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "Es besteht keine Verbindung zur Datenbank");
                return false;
            }

            String strSql = Class_Sql_Kunde.getSqlQry() + Class_Sql_Kunde.getSqlWhere(key);
            DataTable myTable = null;
            Boolean bGefunden = false;
            try
            {
                myTable = myLib.doFillDataTable(myConn, strSql);
                // This throw is inside the outer try, so the outer catch logs the key and SQL
                // before rethrowing it.
                if (myTable.Rows.Count > 1)
                    throw new Exception("Duplicate Key:" + key.ToString());

                if (myTable.Rows.Count == 1)
                {
                    try
                    {
                        // Columns are read by fixed position (1 last name, 2 first name, 3 street,
                        // up to 13), so this mapping depends on the column order of getSqlQry. The
                        // key is taken from the argument, not from column 0.
                        DataRow row = myTable.Rows[0];
                        satz.keyKnd = key;
                        satz.StrKndVNm = row[2].ToString();
                        satz.StrKndNNm = row[1].ToString();
                        satz.StrKndStr = row[3].ToString();
                        satz.StrKndHsNr = row[4].ToString();
                        satz.StrKndPlz = row[5].ToString();
                        satz.StrKndOrt = row[6].ToString();
                        satz.StrKndTel1 = row[7].ToString();
                        satz.StrKndTel2 = row[8].ToString();
                        satz.StrKndFax = row[9].ToString();
                        satz.StrKndAnr = row[10].ToString();
                        satz.StrKndBAnr = row[11].ToString();
                        satz.StrKndBmk = row[12].ToString();
                        satz.StrKndZHd = row[13].ToString();
                        bGefunden = true;
                    }
                    catch (Exception exSatz)
                    {
                        // A mapping failure is reported to the user with the SQL text and does not
                        // propagate; the record is reset instead.
                        ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, exSatz.Message, strSql);
                        ClassStaticMsg.doMessage("Datensatz Kunde konnte nicht angezeigt werden: " + strSql, kHinweis);
                        satz = new Class_Sql_Kunde.s_satz();
                    }
                }
                else
                {
                    satz = new Class_Sql_Kunde.s_satz();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, "Datensatz-Problem? KdNr:" + key.lKndNr.ToString());
                ClassLogger.Log(System.Reflection.MethodBase.GetCurrentMethod().Name, strSql);
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                if (ex.InnerException != null)
                    ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, ex.InnerException.Message);
                throw;
            }
            finally
            {
                // Disposal and closing also run when the outer catch rethrows.
                if (myTable != null)
                    myTable.Dispose();
                ClassStaticDB.closeConnection();
            }
            return bGefunden;
        }

        public Class_Sql_Kunde.s_satz myGetCurrentRecord()
        {
            return satz;
        }

        /// <summary>
        /// Builds a report from three blocks in this order: a one-row header table, an empty
        /// paragraph holding a line break as spacing, then a data table with one row per customer.
        /// If there are no customers, the data table has no rows.
        /// </summary>
        public FlowDocument myGetFlowDocument()
        {
            DataTable myTable = myListTable();
            FlowDocument myDoc = new FlowDocument();
            ClassBrushes myBrushes = new ClassBrushes();
            myDoc.FontSize = myBrushes.sB.dFontSizeBericht;
            myDoc.FontWeight = myBrushes.sB.fontWeight;
            myDoc.FontFamily = new FontFamily(ClassSettings.doGetSchriftart());

            TableRowGroup headerGroup = new TableRowGroup();
            // Must run before the header row is built, because myTableRowHeader copies the column
            // names that this call sets.
            myTableChgHeader(ref myTable);
            TableRow headerRow = myTableRowHeader(ref myTable);
            Table headerTable = new Table();
            headerGroup.Rows.Add(headerRow);
            headerTable.RowGroups.Add(headerGroup);
            myDoc.Blocks.Add(headerTable);

            Paragraph para = new Paragraph();
            para.Inlines.Add(new LineBreak());
            myDoc.Blocks.Add(para);

            TableRowGroup dataGroup = new TableRowGroup();
            foreach (DataRow row in myTable.Rows)
            {
                TableRow tableRow = myTableRow(row);
                dataGroup.Rows.Add(tableRow);
            }
            Table dataTable = new Table();
            dataTable.RowGroups.Add(dataGroup);
            myDoc.Blocks.Add(dataTable);

            return myDoc;
        }

        private Paragraph myGetParagraph(String strFeld)
        {
            Paragraph para = new Paragraph();
            para.Inlines.Add(new Run(strFeld));
            return para;
        }

        /// <summary>
        /// Emits four cells in the order number, first name, last name, street (columns 0, 2, 1,
        /// 3); this order must match myTableRowHeader.
        /// </summary>
        private TableRow myTableRow(DataRow row)
        {
            TableRow tableRow = new TableRow();
            String strFeld = string.Empty;
            strFeld = row[0].ToString();
            tableRow.Cells.Add(myGetTableCell(strFeld));
            strFeld = row[2].ToString();
            tableRow.Cells.Add(myGetTableCell(strFeld));
            strFeld = row[1].ToString();
            tableRow.Cells.Add(myGetTableCell(strFeld));
            strFeld = row[3].ToString();
            tableRow.Cells.Add(myGetTableCell(strFeld));
            return tableRow;
        }

        private TableCell myGetTableCell(String strFeld)
        {
            TableCell cell = new TableCell();
            Paragraph para = new Paragraph(new Run(strFeld));
            cell.Blocks.Add(para);
            return cell;
        }

        /// <summary>
        /// Uses the same column order as myTableRow so that each header sits above its own data.
        /// </summary>
        private TableRow myTableRowHeader(ref DataTable tbl)
        {
            TableRow tableRow = new TableRow();
            String strFeld = string.Empty;
            strFeld = tbl.Columns[0].ColumnName;
            tableRow.Cells.Add(myGetTableCell(strFeld));
            strFeld = tbl.Columns[2].ColumnName;
            tableRow.Cells.Add(myGetTableCell(strFeld));
            strFeld = tbl.Columns[1].ColumnName;
            tableRow.Cells.Add(myGetTableCell(strFeld));
            strFeld = tbl.Columns[3].ColumnName;
            tableRow.Cells.Add(myGetTableCell(strFeld));
            return tableRow;
        }

        /// <summary>
        /// Renames columns only in the in-memory DataTable; the database is not affected.
        /// </summary>
        private void myTableChgHeader(ref DataTable tbl)
        {
            tbl.Columns[0].ColumnName = "Kunde-Nr.";
            tbl.Columns[2].ColumnName = "Vorname";
            tbl.Columns[1].ColumnName = "Nachname";
            tbl.Columns[3].ColumnName = "Straße";
        }

        /// <summary>
        /// The page count is ignored; this overload supplies the customer master header text.
        /// </summary>
        public static DrawingVisual myGetHeader(Boolean bShowPageNr, int pageNumber, int PageCount)
        {
            return myGetHeader(bShowPageNr, pageNumber, ClassTexte.getHeaderKundenstamm());
        }

        /// <summary>
        /// Kopfzeile beim Drucken: strHeader, mit Seitenzahl davor
        /// </summary>
        public static DrawingVisual myGetHeader(Boolean bShowPageNr, int pageNumber, String strHeader)
        {
            // The returned visual holds only text; its position comes from the drawing offset
            // below.
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                Typeface typeface = ClassTexte.getTypeFace();
                FormattedText text;
                // pageNumber is zero-based: 0 prints "Seite 1" before the header text.
                if (bShowPageNr)
                    text = new FormattedText("Seite " + (pageNumber + 1).ToString() + " " + strHeader, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 18, Brushes.Black);
                else
                    text = new FormattedText(strHeader, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 18, Brushes.Black);
                // A y of -48 draws the 18-point text above the visual's origin.
                dc.DrawText(text, new Point(0, -48));
            }
            return visual;
        }

        /// <summary>
        /// Falls back to "Kunde" when both name parts are blank. A single non-blank part is
        /// returned untrimmed, while both parts are trimmed and joined, e.g. first " A" and last "B
        /// " give "A B".
        /// </summary>
        public String myGetName()
        {
            if (string.IsNullOrWhiteSpace(satz.StrKndNNm) && string.IsNullOrWhiteSpace(satz.StrKndVNm))
                return "Kunde";

            if (string.IsNullOrWhiteSpace(satz.StrKndNNm))
                return satz.StrKndVNm;

            if (string.IsNullOrWhiteSpace(satz.StrKndVNm))
                return satz.StrKndNNm;

            return satz.StrKndVNm.Trim() + " " + satz.StrKndNNm.Trim();
        }

        public String myGetVorName()
        {
            return satz.StrKndVNm;
        }

        public String myGetNachName()
        {
            return satz.StrKndNNm;
        }

        /// <summary>
        /// Trims street and house number but not postcode and city; the result has the form "street
        /// number, postcode city".
        /// </summary>
        public String myGetAdresse()
        {
            StringBuilder mySB = new StringBuilder(satz.StrKndStr.Trim()).Append(" ").Append(satz.StrKndHsNr.Trim());
            mySB.Append(", ").Append(satz.StrKndPlz).Append(" ").Append(satz.StrKndOrt);
            return mySB.ToString();
        }
    }
}
