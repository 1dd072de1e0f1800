/*
 * Builds the SQL text and the empty DataTable used to keep Outlook contacts in the Access table
 * Kontakte. The name constants and the kCOL positions describe the same seventeen columns in one
 * order. getSqlQry, getSqlCreateKontakte and getDataTableEmpty all follow that order, so a column
 * index taken from a query result or from the DataTable equals its kCOL value. The WHERE builders
 * return fragments meant to be appended to other statements, as getSqlUpdateKdNr does with the
 * e-mail filter. Every method only returns a string or a new table; none of them touches the
 * database.
 */
namespace QuadaRix.Outlook
{
    internal class ClassSqlOutlook
    {
        /// <summary>
        /// Private, so callers get it through getTableName; getSqlDeleteKontakte repeats the same
        /// name as literal text, so the two must stay equal.
        /// </summary>
        private const string kTAB_KONTAKTE = "Kontakte";

        /// <summary>
        /// These column names are shared by the SELECT, CREATE TABLE, WHERE and index builders and
        /// by the DataTable. PageFuncOutlook's bulk export looks up Access fields by the DataTable
        /// column names, so these names must match the CREATE TABLE names.
        /// </summary>
        public const string kEMAIL1ADDRESS = "Email1Address";
        public const string kEMAIL2ADDRESS = "Email2Address";
        public const string kEMAIL3ADDRESS = "Email3Address";
        /// <summary>
        /// Stored as VARCHAR(20) text, so every SQL comparison and update below quotes the number.
        /// </summary>
        public const string kKDNR = "KndNr";
        public const string kHOMETELEPHONENUMBER = "HomeTelephoneNumber";
        public const string kHOMEADDRESSPOSTALCODE = "HomeAddressPostalCode";
        public const string kHOMEADDRESSSTREET = "HomeAddressStreet";
        public const string kHOMEADDRESSCITY = "HomeAddressCity";
        public const string kBUSINESSTELEPHONENUMBER = "BusinessTelephoneNumber";
        public const string kBUSINESSADDRESSPOSTALCODE = "BusinessAddressPostalCode";
        public const string kBUSINESSADDRESSSTREET = "BusinessAddressStreet";
        public const string kBUSINESSADDRESSCITY = "BusinessAddressCity";
        public const string kCOMPANYNAME = "CompanyName";
        public const string kFIRSTNAME = "FirstName";
        public const string kMIDDLENAME = "MiddleName";
        public const string kLASTNAME = "LastName";
        public const string kAENDERUNGAM = "AenderungAm";

        /// <summary>
        /// Zero-based positions in the order getSqlQry selects and getDataTableEmpty adds columns;
        /// PageFuncOutlook passes the three e-mail positions to its duplicate removal. Reordering
        /// either list without updating these values breaks positional access.
        /// </summary>
        public const short kCOL_EMAIL1ADDRESS = 0;
        public const short kCOL_EMAIL2ADDRESS = 1;
        public const short kCOL_EMAIL3ADDRESS = 2;
        public const short kCOL_KDNR = 3;
        public const short kCOL_HOMETELEPHONENUMBER = 4;
        public const short kCOL_HOMEADDRESSPOSTALCODE = 5;
        public const short kCOL_HOMEADDRESSSTREET = 6;
        public const short kCOL_HOMEADDRESSCITY = 7;
        public const short kCOL_BUSINESSTELEPHONENUMBER = 8;
        public const short kCOL_BUSINESSADDRESSPOSTALCODE = 9;
        public const short kCOL_BUSINESSADDRESSSTREET = 10;
        public const short kCOL_BUSINESSADDRESSCITY = 11;
        public const short kCOL_COMPANYNAME = 12;
        public const short kCOL_FIRSTNAME = 13;
        public const short kCOL_MIDDLENAME = 14;
        public const short kCOL_LASTNAME = 15;
        public const short kCOL_AENDERUNGAM = 16;


        /// <summary>
        /// Liefert str. mit dem Table-Namen
        /// </summary>
        /// <returns>TableName</returns>
        public string getTableName()
        {
            return kTAB_KONTAKTE;
        }

        /// <summary>
        /// Liefert SQL um Bestand Access-Tabelle zu lesen.
        /// </summary>
        /// <returns>str. mit SQL um Access-Tabelle zu lesen</returns>
        public string getSqlQry()
        {
            // The result reads SELECT Email1Address, Email2Address, ... , AenderungAm FROM
            // Kontakte, seventeen columns with no comma after the last one.
            System.Text.StringBuilder strB = new System.Text.StringBuilder("SELECT ");
            strB.Append(kEMAIL1ADDRESS).Append(", ");
            strB.Append(kEMAIL2ADDRESS).Append(", ");
            strB.Append(kEMAIL3ADDRESS).Append(", ");
            strB.Append(kKDNR).Append(", ");
            strB.Append(kHOMETELEPHONENUMBER).Append(", ");
            strB.Append(kHOMEADDRESSPOSTALCODE).Append(", ");
            strB.Append(kHOMEADDRESSSTREET).Append(", ");
            strB.Append(kHOMEADDRESSCITY).Append(", ");
            strB.Append(kBUSINESSTELEPHONENUMBER).Append(", ");
            strB.Append(kBUSINESSADDRESSPOSTALCODE).Append(", ");
            strB.Append(kBUSINESSADDRESSSTREET).Append(", ");
            strB.Append(kBUSINESSADDRESSCITY).Append(", ");
            strB.Append(kCOMPANYNAME).Append(", ");
            strB.Append(kFIRSTNAME).Append(", ");
            strB.Append(kMIDDLENAME).Append(", ");
            strB.Append(kLASTNAME).Append(", ");
            strB.Append(kAENDERUNGAM);
            strB.Append(" FROM ").Append(kTAB_KONTAKTE);
            return strB.ToString();
        }

        /// <summary>
        /// Liefert SQL für CREATE TABLE
        /// </summary>
        /// <returns>SQL für CREATE TABLE Kontakte</returns>
        public string getSqlCreateKontakte()
        {
            // Only KndNr is limited to 20 characters and only AenderungAm is a date; every other
            // column is VARCHAR(100).
            System.Text.StringBuilder strB = new System.Text.StringBuilder("CREATE TABLE ");
            strB.Append(kTAB_KONTAKTE).Append("(");
            strB.Append(kEMAIL1ADDRESS).Append(" VARCHAR(100),");
            strB.Append(kEMAIL2ADDRESS).Append(" VARCHAR(100),");
            strB.Append(kEMAIL3ADDRESS).Append(" VARCHAR(100),");
            strB.Append(kKDNR).Append(" VARCHAR(20),");
            strB.Append(kHOMETELEPHONENUMBER).Append(" VARCHAR(100),");
            strB.Append(kHOMEADDRESSPOSTALCODE).Append(" VARCHAR(100),");
            strB.Append(kHOMEADDRESSSTREET).Append(" VARCHAR(100),");
            strB.Append(kHOMEADDRESSCITY).Append(" VARCHAR(100),");
            strB.Append(kBUSINESSTELEPHONENUMBER).Append(" VARCHAR(100),");
            strB.Append(kBUSINESSADDRESSPOSTALCODE).Append(" VARCHAR(100),");
            strB.Append(kBUSINESSADDRESSSTREET).Append(" VARCHAR(100),");
            strB.Append(kBUSINESSADDRESSCITY).Append(" VARCHAR(100),");
            strB.Append(kCOMPANYNAME).Append(" VARCHAR(100),");
            strB.Append(kFIRSTNAME).Append(" VARCHAR(100),");
            strB.Append(kMIDDLENAME).Append(" VARCHAR(100),");
            strB.Append(kLASTNAME).Append(" VARCHAR(100),");
            strB.Append(kAENDERUNGAM).Append(" datetime)");
            return strB.ToString();
        }

        /// <summary>
        /// Liefert SQL für WHERE-Klausel Constraint auf KundenNr. ungleich 0
        /// </summary>
        /// <returns>ungleich 0</returns>
        public string getSqlWhereKdNr_not_0()
        {
            // Produces " WHERE KndNr is not null AND KndNr > '0'"; because the 0 is quoted and the
            // column is text, the values are compared as strings.
            System.Text.StringBuilder strBwhereKdNr = new System.Text.StringBuilder((" WHERE "), 6);
            strBwhereKdNr.Append(kKDNR).Append(" is not null AND ");
            strBwhereKdNr.Append(kKDNR).Append(" > '").Append(0L.ToString()).Append("'");
            return strBwhereKdNr.ToString();
        }

        /// <summary>
        /// Liefert SQL für WHERE Abrage mit EmailAdressen
        /// </summary>
        /// <param name="key">E-Mail Adr.</param>
        /// <returns>SQL E-MailAdr.: Where EMail1Adr.xx and EMail2Adr.xx and EMail3Adr.xx</returns>
        public string getSqlWhereMailAdr(ClassOutlookSatz.s_key key)
        {
            System.Text.StringBuilder strBwhereMail = new System.Text.StringBuilder((" WHERE "), 10);
            strBwhereMail.Append(kEMAIL1ADDRESS);
            // A null or empty address becomes an is null test, because = never matches null in
            // SQL; all three columns are always tested, so a row matches only when every address
            // slot agrees.
            if (string.IsNullOrEmpty(key.email1Address))       // email1Adr==""
            {
                strBwhereMail.Append(" is null ");
            }
            else
            {
                // Apostrophes are doubled to keep the literal intact, so O'B is written as 'O''B'.
                strBwhereMail.Append(" = '").Append(key.email1Address.Replace("'", "''")).Append("' ");
            }
            strBwhereMail.Append(" AND ");
            strBwhereMail.Append(kEMAIL2ADDRESS);
            if (string.IsNullOrEmpty(key.email2Address))
            {
                strBwhereMail.Append(" is null ");
            }
            else
            {
                strBwhereMail.Append(" = '").Append(key.email2Address.Replace("'", "''")).Append("' ");
            }
            strBwhereMail.Append(" AND ");
            strBwhereMail.Append(kEMAIL3ADDRESS);
            if (string.IsNullOrEmpty(key.email3Address))
            {
                strBwhereMail.Append(" is null ");
            }
            else
            {
                strBwhereMail.Append(" = '").Append(key.email3Address.Replace("'", "''")).Append("' ");
            }
            return strBwhereMail.ToString();
        }


        public string getSqlUpdateKdNr(ClassOutlookSatz.s_key key, long lKdNr)
        {
            // With lKdNr 42 and only the first address set to A, the result is " UPDATE Kontakte
            // SET KndNr = '42'  WHERE Email1Address = 'A'  AND Email2Address is null  AND
            // Email3Address is null ", which updates every row whose three addresses match.
            System.Text.StringBuilder strBsqlSetKdNr = new System.Text.StringBuilder((" UPDATE "), 5).Append(kTAB_KONTAKTE);
            strBsqlSetKdNr.Append(" SET ").Append(kKDNR).Append(" = '").Append(lKdNr.ToString()).Append("' ");
            strBsqlSetKdNr.Append(getSqlWhereMailAdr(key));
            return strBsqlSetKdNr.ToString();
        }



        /// <summary>
        /// Liefert leere Table mit Kontaktdaten.
        /// </summary>
        /// <returns>Datatable dtKontakte</returns>
        public System.Data.DataTable getDataTableEmpty()
        {
            // Columns follow the kCOL order. All are strings except AenderungAm, which is DateTime
            // to match the datetime column of the CREATE statement. The new table has no rows.
            return new System.Data.DataTable() { Columns = { { kEMAIL1ADDRESS, typeof(string) },
                                                            { kEMAIL2ADDRESS, typeof(string) },
                                                            { kEMAIL3ADDRESS, typeof(string) },
                                                            { kKDNR, typeof(string) },
                                                            { kHOMETELEPHONENUMBER, typeof(string) },
                                                            { kHOMEADDRESSPOSTALCODE, typeof(string) },
                                                            { kHOMEADDRESSSTREET, typeof(string) },
                                                            { kHOMEADDRESSCITY, typeof(string) },
                                                            { kBUSINESSTELEPHONENUMBER, typeof(string) },
                                                            { kBUSINESSADDRESSPOSTALCODE, typeof(string) },
                                                            { kBUSINESSADDRESSSTREET, typeof(string) },
                                                            { kBUSINESSADDRESSCITY, typeof(string) },
                                                            { kCOMPANYNAME, typeof(string) },
                                                            { kFIRSTNAME, typeof(string) },
                                                            { kMIDDLENAME, typeof(string) },
                                                            { kLASTNAME, typeof(string) },
                                                            { kAENDERUNGAM, typeof(System.DateTime) } } };
        }

        public string getSqlDeleteKontakte()
        {
            // Removes all rows but keeps the table; PageFuncOutlook runs this before refilling
            // Kontakte by bulk export.
            return ("DELETE FROM Kontakte");
        }

        /// <summary>
        /// Liefert SQLbefehl für Access-Tab.-Index - Email12- und Email3-Adr.
        /// </summary>
        /// <returns>SQL add Index für Kontakte</returns>
        public string getSqlAddIndexMailAdr()
        {
            // The composite index covers the three e-mail columns in the same order that the
            // e-mail WHERE clause tests them.
            System.Text.StringBuilder strBAddIndexM = new System.Text.StringBuilder("CREATE INDEX EMailIdx ON ");
            strBAddIndexM.Append(kTAB_KONTAKTE).Append(" (");
            strBAddIndexM.Append(kEMAIL1ADDRESS).Append(",");
            strBAddIndexM.Append(kEMAIL2ADDRESS).Append(",");
            strBAddIndexM.Append(kEMAIL3ADDRESS).Append(")");
            return strBAddIndexM.ToString();
        }


        public string getSqlAddIndexKdNr()
        {
            // Single-column index on KndNr, the column that the KdNr WHERE clause filters on.
            System.Text.StringBuilder strBAddIndexK = new System.Text.StringBuilder("CREATE INDEX KdNrIdx ON ");
            strBAddIndexK.Append(kTAB_KONTAKTE).Append(" (");
            strBAddIndexK.Append(kKDNR).Append(")");
            return strBAddIndexK.ToString();
        }


        /// <summary>
        /// Liefert SQL-Befehl - prüft ob Access-Table Kontakte exist.
        /// </summary>
        /// <returns>SQL-Befehl prüft ob Access-Table Kontakte exist.</returns>
        public string getSqlTableDoesKontakteExist()
        {
            // MSysObjects is the Access system catalog and Type 1 marks a local table, so the
            // count is 0 when Kontakte is missing and 1 when it exists.
            System.Text.StringBuilder strBTestKontakte = new System.Text.StringBuilder("SELECT count(*) FROM MSysObjects WHERE (MSysObjects.Name='");
            strBTestKontakte.Append(kTAB_KONTAKTE).Append("' AND MSysObjects.Type = 1)");  // 1==Access-TabellenName
            return strBTestKontakte.ToString();
        }
    }
}
