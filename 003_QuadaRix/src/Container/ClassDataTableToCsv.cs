/*
 * Writes a DataTable to a delimited text file and overwrites any existing file. The output is one
 * header line from the columns, then one line per row, with the given separator between fields and
 * none after the last field. Errors are logged and shown to the user rather than thrown, so the
 * caller gets no failure signal.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

namespace QuadaRix.Container
{
    public static class ClassDataTableToCsv
    {
        public static void ToCSV(ref DataTable dtDataTable, string strFilePath, char cTrennzeichen)
        {
            try
            {
                StreamWriter sw = new StreamWriter(strFilePath, false);
                //headers    
                for (int i = 0; i < dtDataTable.Columns.Count; i++)
                {
                    // Header cells are written as the columns' text, without the quoting applied
                    // to data values.
                    sw.Write(dtDataTable.Columns[i]);
                    if (i < dtDataTable.Columns.Count - 1)
                    {
                        sw.Write(cTrennzeichen);
                    }
                }
                sw.Write(sw.NewLine);
                foreach (DataRow dr in dtDataTable.Rows)
                {
                    for (int i = 0; i < dtDataTable.Columns.Count; i++)
                    {
                        // A NULL value produces an empty field. The separator is still written, so
                        // column positions stay aligned.
                        if (!Convert.IsDBNull(dr[i]))
                        {
                            string value = dr[i].ToString();
                            // Values that contain the separator, a quote or a line break are wrapped
                            // in quotes, and quotes inside the value are doubled.
                            if (value.Contains(cTrennzeichen) || value.Contains("\"") || value.Contains("\r") || value.Contains("\n"))
                            {
                                // Example with ';' as the separator: the value a;"b" becomes
                                // "a;""b""" in the file.
                                value = string.Format("\"{0}\"", value.Replace("\"", "\"\""));
                                sw.Write(value);
                            }
                            else
                            {
                                sw.Write(dr[i].ToString());
                            }
                        }
                        if (i < dtDataTable.Columns.Count - 1)
                        {
                            sw.Write(cTrennzeichen);
                        }
                    }
                    sw.Write(sw.NewLine);
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                ClassLogger.Log("ClassDataTableToCsv.ToCSV()", MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Unerwarteter Fehler");
            }
        }
    }
}
