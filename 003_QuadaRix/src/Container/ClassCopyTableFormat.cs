/*
 * Creates a new table with the same column names and types as a source table. It reads the OLE DB
 * "Columns" and "Indexes" schemas into a dictionary keyed by column name, builds a CREATE TABLE
 * string from it, executes that string in the caller's transaction, and then adds the index IdxID
 * on StdWeb(ID). MyGetColumnsData fills the dictionary and MyGetIndexes updates its entries in
 * place, so the two must run in that order. Length, key and index details are collected, but the
 * CREATE statement uses only each column's name and type.
 */
namespace QuadaRix.Container
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Reflection;
    using System.Text;

    internal class ClassCopyTableFormat
    {
        /// <summary>
        /// Type labels written into the CREATE TABLE statement. MyGetColumnsData selects them from
        /// the schema's DATA_TYPE codes.
        /// </summary>
        private const string kINTEGER = "Integer";
        private const string kLONG = "Long";
        private const string kSINGLE = "Single";
        private const string kDATE = "Date/Time";
        private const string kBYTE = "Byte";
        private const string kTEXT = "Text";
        private const string kDECIMAL = "Decimal";

        /// <summary>
        /// Holds the gathered details of one column. Flags such as isPrimaryKey hold the schema's
        /// text ("True"/"False") rather than bool values. Because this is a struct, changing an
        /// entry in the dictionary means copying it, editing the copy and storing it back.
        /// </summary>
        private struct sMyDatenTyp
        {
            public string strColName;
            public string strParamColName;
            public string strColDataType;
            public string strLength;
            public string strIndexName;
            public string isPrimaryKey;
            public string isUnique;
        }

        /// <summary>
        /// Steps must run in this order: read columns, merge the index info, create the table, then
        /// add the index. Errors are logged and rethrown, so a caller holding the transaction, such
        /// as the version 5 upgrade, rolls back. The source and target names drive the CREATE
        /// statement, but the index step always targets StdWeb.
        /// </summary>
        public bool DoCopyTableDefStdZtl(
                                      OleDbConnection fconQuadarix
                                    , OleDbTransaction tran
                                    , string strSrcTable
                                    , string strNewTable)
        {

            string strSqlStringCreateTable = string.Empty;
            string strSqlString = string.Empty;

            gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();

            try
            {

                // Hole aktuelle Spalteninfo von Ursprungstabelle
                Dictionary<string, sMyDatenTyp> dictMyDatenTypen
                    = this.MyGetColumnsData(fconQuadarix, strSrcTable);

                this.MyGetIndexes(fconQuadarix, ref dictMyDatenTypen, strSrcTable);


                // Hole sql-String zum anlegen der Tabelle
                strSqlStringCreateTable
                    = this.MyGetSqlStringCreateTable(ref dictMyDatenTypen, strNewTable);

                myLib.doGetScalarString(fconQuadarix, tran, strSqlStringCreateTable);

                // Index auf ID aufbauen
                strSqlString = this.GetSqlAddIndexID();
                // Uses a fixed statement, so the new table must be named StdWeb and must have an
                // ID column, otherwise this statement fails and the exception propagates.
                myLib.doGetScalarString(fconQuadarix, tran, strSqlString);

                return true;
            }
            catch (Exception e)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Produces exactly "CREATE INDEX IdxID ON StdWeb (ID)".
        /// </summary>
        private string GetSqlAddIndexID()
        {
            StringBuilder sqlAdd = new StringBuilder("CREATE INDEX IdxID ON ");
            sqlAdd.Append("StdWeb").Append(" (");
            sqlAdd.Append("ID").Append(")");
            return sqlAdd.ToString();
        }

        private void MyGetIndexes(OleDbConnection connection, ref Dictionary<string, sMyDatenTyp> dictMyDatenTypen, string tableName)
        {
            // The table name is given as the fifth restriction value, so only index rows for that
            // table are returned.
            DataTable indexTable = connection.GetSchema("Indexes",
                                            new string[] { null,
                                           null,
                                           null,
                                           null,
                                           tableName });

            if (indexTable != null && indexTable.Rows.Count > 0)
            {
                List<string> indexes = new List<string>();
                foreach (DataRow indexRow in indexTable.Rows)
                {
                    string strColName = indexRow["COLUMN_NAME"].ToString().Trim();

                    // Index rows for columns that are not in the dictionary, such as the ones
                    // skipped in MyGetColumnsData, are ignored.
                    if (dictMyDatenTypen.ContainsKey(strColName))
                    {
                        // Both variables are copies of the struct. xTemp keeps the values as they
                        // were before this row, for the checks below.
                        sMyDatenTyp xTemp = dictMyDatenTypen[strColName];

                        sMyDatenTyp xTempDic = dictMyDatenTypen[strColName];

                        // A column can appear in several index rows. Once it is recorded as a
                        // primary key ("True"), later rows for that column do not overwrite the
                        // flag.
                        if (! xTemp.isPrimaryKey.Equals("True"))
                        {
                            xTempDic.isPrimaryKey = indexRow["PRIMARY_KEY"].ToString().Trim();
                        }

                        if (!xTemp.strIndexName.Equals("True"))
                        {
                            xTempDic.strIndexName = indexRow["INDEX_NAME"].ToString().Trim();
                            xTempDic.isUnique = indexRow["UNIQUE"].ToString().Trim();
                        }


                        // The modified copy has to be written back, because changing a struct copy
                        // does not change the dictionary entry.
                        dictMyDatenTypen[strColName] = xTempDic;
                    }


                }
            }
        }

        /// <summary>
        /// Passes the table name as the third restriction value. It returns one entry per column,
        /// with the type label taken from the DATA_TYPE code; key and index fields are left empty
        /// for MyGetIndexes to fill.
        /// </summary>
        private Dictionary<string, sMyDatenTyp> MyGetColumnsData(OleDbConnection fconQuadarix, string tableName)
        {
            Dictionary<string, sMyDatenTyp> dictMyDatenTypen = new Dictionary<string, sMyDatenTyp>();
            // Hole alle Spalten information von Table und bereite sie für die neue Table auf
            DataTable importsTable = fconQuadarix.GetSchema("Columns",
                                                        new string[] { null,
                                                                        null,
                                                                        tableName,
                                                                        null });

            if (importsTable != null && importsTable.Rows.Count > 0)
            {
                // One struct is reused for every row. Add stores a copy, and each field is
                // assigned again on each pass, so no values from the previous column carry over.
                sMyDatenTyp arrMyDatenTyp = new sMyDatenTyp();
                foreach (DataRow importRow in importsTable.Rows)
                {
                    arrMyDatenTyp.strColName = importRow["COLUMN_NAME"].ToString().Trim();
                    // Skips columns whose name contains 'Ä' after the first character. IndexOf
                    // returns 0 for a leading 'Ä', so such a name is kept.
                    if (arrMyDatenTyp.strColName.IndexOf('Ä') > 0)
                    {
                        // Sonderbehandlung für eine spezielle Tabelle 
                        continue;
                    }

                    // Länge
                    arrMyDatenTyp.strLength = importRow["CHARACTER_MAXIMUM_LENGTH"].ToString().Trim();

                    arrMyDatenTyp.strParamColName = "@" + arrMyDatenTyp.strColName;

                    arrMyDatenTyp.strColDataType = string.Empty;
                    arrMyDatenTyp.isPrimaryKey = string.Empty;
                    arrMyDatenTyp.isUnique = string.Empty;
                    arrMyDatenTyp.strIndexName = string.Empty;

                    // Interpretiere Namen der Spaltentype
                    switch (importRow["DATA_TYPE"].ToString().Trim())
                    {
                        case "2":
                            arrMyDatenTyp.strColDataType = kINTEGER;
                            break;
                        case "3":
                            arrMyDatenTyp.strColDataType = kLONG;
                            break;
                        case "4":
                            arrMyDatenTyp.strColDataType = kSINGLE;
                            break;
                        case "7":
                            arrMyDatenTyp.strColDataType = kDATE;
                            break;
                        case "17":
                            arrMyDatenTyp.strColDataType = kBYTE;
                            break;
                        case "130":
                            arrMyDatenTyp.strColDataType = kTEXT;
                            break;
                        case "131":
                            arrMyDatenTyp.strColDataType = kDECIMAL;
                            break;
                        // An unknown code leaves strColDataType empty, so that column is written
                        // into the CREATE statement with its name only.
                        default:
                            break;
                    }

                    // Dictionary.Add throws if the schema returns the same column name twice.
                    dictMyDatenTypen.Add(arrMyDatenTyp.strColName, arrMyDatenTyp);

                }
            }
            return dictMyDatenTypen;
        }

        /// <summary>
        /// Example: ID (Long), Name (Text) and Datum (Date/Time) give " create table StdWeb (ID
        /// Long, Name Text, Datum  Date );". Columns follow the dictionary's enumeration order,
        /// text lengths are not included, and any error returns an empty string.
        /// </summary>
        private string MyGetSqlStringCreateTable(ref Dictionary<string, sMyDatenTyp> dictMyDatenTypen, string strNewTable)
        {
            try
            {
                StringBuilder sqlCreateColumn = new StringBuilder();
                StringBuilder sqlCreateTable = new StringBuilder(" create table " + strNewTable + " (");

                bool bFirst = true;

                foreach (var item in dictMyDatenTypen)
                {
                    if (!bFirst)
                    {
                        sqlCreateTable.Append(", ");
                    }

                    // Spaltenname
                    sqlCreateTable.Append(item.Value.strColName);

                    // Datentyp
                    switch (item.Value.strColDataType)
                    {
                        case kTEXT:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                        // The stored label "Date/Time" is not written as it is; the statement uses
                        // the type name "Date" instead. The extra space before it leaves two
                        // spaces after the column name.
                        case kDATE:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(" Date");
                            break;
                        case kLONG:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                        case kINTEGER:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                        case kDECIMAL:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                        case kSINGLE:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                        case kBYTE:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                        default:
                            sqlCreateTable.Append(" ");
                            sqlCreateTable.Append(item.Value.strColDataType);
                            break;
                    }

                    bFirst = false;
                }
                sqlCreateTable.Append(" );");
                return sqlCreateTable.ToString();
            }
            catch (Exception ex)
            {

                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                return String.Empty;
            }
        }

    }
}
