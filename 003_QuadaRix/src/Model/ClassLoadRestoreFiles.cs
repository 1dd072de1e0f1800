/*
 * Turns server backup entries into rows the user can pick for restore, and converts dates for WPF
 * bindings. Both loaders walk the same list of s_serverData. For each entry they copy the file
 * name, set the RestoreYes flag to false and reformat the eight-character strDatum into a dotted
 * form. One loader returns an ObservableCollection of EntityRestoreFiles and the other a
 * three-column DataTable. DateConverter shows unset dates as empty by returning null, and turns
 * blank or unparsable input back into DateTime.MinValue.
 */
namespace QuadaRix.Model
{
    using gh_lib;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Reflection;
    using System.Runtime.InteropServices; // ReleaseComObject
    using QuadaRix.Datensicherung;

    class ClassLoadRestoreFiles
    {
        // wird von EventLoaded der Page aufgerufen und gefüllt
        public static ObservableCollection<EntityRestoreFiles> LoadRestoreFileNames(ref List<ClassDatensicherung.s_serverData> listServerData)
        {
            // Gets one entry per server record, in list order; an empty list gives an empty
            // collection.
            ObservableCollection<EntityRestoreFiles> vSeller = new ObservableCollection<EntityRestoreFiles>();      // Collection für alle

            foreach (ClassDatensicherung.s_serverData eData in listServerData)
            {
                EntityRestoreFiles eFileSeller = new EntityRestoreFiles()
                {
                    FileToRestore = eData.strFileName,
                    RestoreYes = false,
                    DateiDatum = eData.strDatum.Substring(0, 4) + "." + eData.strDatum.Substring(4, 2) + "." + eData.strDatum.Substring(6, 2)
                };              // eSeller (pro Datensatz)
                vSeller.Add(eFileSeller);        // Zeile zur Liste hinzufügen
            }
            return vSeller;
        }

        /// <summary>
        /// Name of the date column; the row assignment below writes the same column by its literal
        /// text, so both spellings must stay equal.
        /// </summary>
        public static string kDATEI_DATUM = "DateiDatum";

        /// <summary>
        /// liefert Restore-Filenames und Datum.
        /// </summary>
        /// <param name="listServerData">As List of strings: File,date</param>
        /// <returns>As DataTable:: 1=File 2=date format yyyy.mm.dd 3=RestoreYes</returns>
        public static DataTable doLoadRestoreFileNames(ref List<ClassDatensicherung.s_serverData> listServerData)
        {
            // The columns are added in the order file name (index 0), date text (index 1), restore
            // flag (index 2).
            DataTable dtFiles = new DataTable();
            dtFiles.Columns.Add("FileToRestore", typeof(string));
            dtFiles.Columns.Add(kDATEI_DATUM, typeof(string));
            dtFiles.Columns.Add("RestoreYes", typeof(bool));

            foreach (ClassDatensicherung.s_serverData eData in listServerData)
            {
                DataRow dRow = dtFiles.NewRow();
                dRow["FileToRestore"] = eData.strFileName;
                dRow["RestoreYes"] = false;
                // Uses the same 4-2-2 split as the collection loader; a date shorter than eight
                // characters throws out of this method.
                dRow["DateiDatum"] = eData.strDatum.Substring(0, 4) + "." +
                                        eData.strDatum.Substring(4, 2) + "." +
                                        eData.strDatum.Substring(6, 2);
                dtFiles.Rows.Add(dRow);
            }
            return dtFiles;
        }

    }

    /// <summary>
    /// converts empty DateTime and DateTime 1.Jan.0001 to empty Data.
    /// </summary>
    public class DateConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Convert DateTime for display.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // load empty fileds
                if (value == null)
                {
                    return null;
                }
                // A value that is not a DateTime makes this cast throw, and the catch turns that
                // into null, so the field shows empty.
                DateTime inputDate = (DateTime)value;
                // The value returned by ClassTool.doGetEmptyDate counts as unset and is shown
                // empty.
                if (inputDate.Equals(ClassTool.doGetEmptyDate()))
                {
                    return null;
                }
                // Year 1 covers DateTime.MinValue, which ConvertBack returns for blank input, so
                // such values round-trip to an empty field.
                if (inputDate.Year == 1)
                {
                    return null;
                }
                else
                {
                    return inputDate;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Convert String to DateTime.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Null or a single space yields MinValue, which Convert then shows as empty again
                // because its year is 1.
                if (value == null || value.ToString() == " ")
                {
                    return DateTime.MinValue;
                }

                DateTime result;
                // This TryParse overload parses with the current thread culture, not the culture
                // argument.
                if (DateTime.TryParse(value.ToString(), out result))
                {
                    return (result);
                }
                return DateTime.MinValue;
            }
            catch (Exception exp)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, exp.Message);
                return DateTime.MinValue;
            }
        }
    }
}
