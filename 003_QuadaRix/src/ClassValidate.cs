/*
 * These classes are binding models for WPF data-entry pages. Each one stores form fields as
 * strings, raises PropertyChanged on every set, and answers IDataErrorInfo lookups by property
 * name. The answer is an error text, or null when the field is acceptable. When a page binds with
 * data-error validation, the control writes a property, gets the change notification, then asks
 * the indexer for that same name, so the indexer's name literals must match the setters' literals.
 * Message texts come from a ClassFm instance or are literal strings. Postal code and phone checks
 * go to ClassTool, and the username check counts matching rows through the shared database
 * connection.
 */
using System;
using System.ComponentModel;
using System.Windows;

using QuadaRix.db;
using QuadaRix.SQL;
using gh_lib;

namespace QuadaRix {
    /// <summary>
    /// Binding model for a customer form. Every field starts null, and the indexer treats null and
    /// empty text as valid, so a fresh instance shows no errors until the user types.
    /// </summary>
    public class ValidateKunde : INotifyPropertyChanged, IDataErrorInfo {

		ClassMyLib myLib = new ClassMyLib();

		/// <summary>
		/// Turns ClassFm.enumMsg values into the message text returned by the indexer.
		/// </summary>
		private ClassFm myMsg = new ClassFm();

		private string _KdNr;
        private string _KdNrNeu;
        private string _Strasse;
        private string _Plz;
        private string _Ort;
        private string _Telefon;
        private string _Telefon2;
        private string _Fax;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter calls this after storing, even when the value did not change, so listeners
        /// see each assignment. With no subscribers the event is null and nothing is raised.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// The setters store first and notify second, so a listener that reads the property or the
        /// indexer during the event already sees the new value. The name passed in the event args
        /// has to equal the name tested in the indexer, here "KdNr".
        /// </summary>
        public string KdNr {
            get { return _KdNr; }
            set {
                _KdNr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("KdNr"));
            }
        }

        public string KdNrNeu {
            get { return _KdNrNeu; }
            set {
                _KdNrNeu = value;
                OnPropertyChanged(new PropertyChangedEventArgs("KdNrNeu"));
            }
        }

        public string Strasse {
            get { return _Strasse; }
            set {
                _Strasse = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Strasse"));
            }
        }
        public string Plz {
            get { return _Plz; }
            set {
                _Plz = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Plz"));
            }
        }

        public string Ort {
            get { return _Ort; }
            set {
                _Ort = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Ort"));
            }
        }

        public string Telefon {
            get { return _Telefon; }
            set {
                _Telefon = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Telefon"));
            }
        }

        public string Telefon2 {
            get { return _Telefon2; }
            set {
                _Telefon2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Telefon2"));
            }
        }

        public string Fax {
            get { return _Fax; }
            set {
                _Fax = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Fax"));
            }
        }

        /// <summary>
        /// Only the block whose name matches propertyName can return a message. Any other name, or
        /// a field that is null or empty, falls through to null. The whole body sits in a try, so
        /// an exception thrown from ClassTool or ClassFm also ends as null and leaves the field
        /// marked valid.
        /// </summary>
        public string this[string propertyName] //implementing the Idataerrorinfo from the interface
        {
            get {
                try {
                    if (propertyName == "KdNr" && _KdNr != null) {
                        {
                            int iLen = 0;
                            try { iLen = _KdNr.Length; } catch (Exception) { }

                            if (iLen > 0) {
                                long input = 0;
                                // long.TryParse uses the default integer style: an optional sign
                                // and surrounding whitespace are accepted. " 123" and "-5" pass,
                                // "12a" fails, and a 20-digit number overflows long and is
                                // reported as non-numeric.
                                if (!long.TryParse(_KdNr, out input)) {
                                    return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                                }
                            }
                        }
                    }

                    // Same numeric rule as KdNr, applied to the second customer number field.
                    if (propertyName == "KdNrNeu" && _KdNrNeu != null) {
                        {
                            int iLen = 0;
                            try { iLen = _KdNrNeu.Length; } catch (Exception) { }

                            if (iLen > 0) {
                                long input = 0;
                                if (!long.TryParse(_KdNrNeu, out input)) {
                                    return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                                }
                            }
                        }
                    }

                    if (propertyName == "Strasse" && _Strasse != null) {
                        int iLen = 0;
                        try { iLen = _Strasse.Length; }
                        catch (Exception) { }

                        // The two conditions together only match a length of exactly 1. "A" gets
                        // the Mussfeld message, while "" and "Ab" pass. The text is not trimmed,
                        // so a single space is flagged but two spaces are not.
                        if ((iLen > 0) && (iLen <= 1)) {
                            return myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld);
                        }
                    }

                    if (propertyName == "Plz" && _Plz != null) {
                        int iLen = 0;
                        // Plz is trimmed both for the length test and for the ClassTool check, so
                        // whitespace-only input counts as empty. " 12345 " is checked as "12345".
                        try { iLen = _Plz.Trim().Length; }
                        catch (Exception) { }

                        if ((iLen > 0) && (ClassTool.doPlzPruefen(_Plz.Trim()) == false)) {
                            return "Plz muss 5 Ziffer enthalten.";
                        }
                    }

                    // Same one-character rule as Strasse, also without trimming.
                    if (propertyName == "Ort" && _Ort != null) {
                        int iLen = 0;
                        try { iLen = _Ort.Length; }
                        catch (Exception) { }

                        if ((iLen > 0) && (iLen <= 1)) {
                            return myMsg.myGetMsg(ClassFm.enumMsg.Mussfeld);
                        }
                    }

                    if (propertyName == "Telefon" && _Telefon != null) {
                        int iLen = 0;
                        try { iLen = _Telefon.Trim().Length; }
                        catch (Exception) { }

                        // Only the emptiness test uses the trimmed text.
                        // ClassTool.doTelefonPruefen receives the untrimmed value, so leading or
                        // trailing spaces reach that check.
                        if ((iLen > 0) && (ClassTool.doTelefonPruefen(_Telefon) == false)) {
                            return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                        }
                    }

                    if (propertyName == "Telefon2" && _Telefon2 != null) {
                        int iLen = 0;
                        try { iLen = _Telefon2.Trim().Length; }
                        catch (Exception) { }

                        // Same rule as Telefon for the second phone field. Its result is reported
                        // with the non-numeric message.
                        if ((iLen > 0) && (ClassTool.doTelefonPruefen(_Telefon2) == false)) {
                            return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                        }
                    }

                    if (propertyName == "Fax" && _Fax != null) {
                        int iLen = 0;
                        try { iLen = _Fax.Trim().Length; }
                        catch (Exception) { }

                        // The fax number goes through the same phone check and the same message as
                        // both phone fields.
                        if ((iLen > 0) && (ClassTool.doTelefonPruefen(_Fax) == false)) {
                            return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                        }
                    }

                    return null;

                }
                catch (Exception) {
                    return null;
                }
            }
        }

        /// <summary>
        /// Always null, so no whole-object error is ever reported. Only the per-property messages
        /// from the indexer appear.
        /// </summary>
        public string Error {
            get { return null; }
        }

    }

    /// <summary>
    /// Binding model for a cost-centre form with two text fields that start null.
    /// </summary>
    public class ValidateKst : INotifyPropertyChanged, IDataErrorInfo {

		ClassFm myMsg = new ClassFm();

		private string _Kostenstelle;
        private string _Bezeichnung;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        public string Kostenstelle {
            get { return _Kostenstelle; }
            set {
                _Kostenstelle = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Kostenstelle"));
            }
        }

        public string Bezeichnung {
            get { return _Bezeichnung; }
            set {
                _Bezeichnung = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Bezeichnung"));
            }
        }

        public string this[string propertyName] //implementing the Idataerrorinfo from the interface
        {
            get {
                if (propertyName == "Kostenstelle") {
                    {
                        int iLen = 0;
                        // There is no null guard here. A null field makes Length throw, the empty
                        // catch keeps iLen at 0, and the field is treated as valid.
                        try { iLen = _Kostenstelle.Length; } catch (Exception) { }

                        if (iLen > 0) {
                            long input = 0;
                            // Same integer rule as the customer numbers: leading or trailing
                            // whitespace and a sign pass, while letters or values beyond long's
                            // range produce the non-numeric message.
                            if (!long.TryParse(_Kostenstelle, out input)) {
                                return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                            }
                        }
                    }
                }

                if (propertyName == "Bezeichnung") {
                    {
                        int iLen = 0;
                        try { iLen = _Bezeichnung.Length; } catch (Exception) { }

                        // Rejects only lengths 1 and 2. "AB" returns the message, while "ABC" and
                        // "" pass. The length counts spaces, because the text is not trimmed.
                        if ((iLen > 0) && (iLen < 3)) {
                            return "Feld muss mindestens 3 Zeichen enthalten.";
                        }
                    }
                }

                return null;

            }
        }

        public string Error {
            get { return null; }
        }
    }

    /// <summary>
    /// Binding model for a user entry. Both fields start as string.Empty rather than null, so the
    /// first lookup finds length 0 and reports no error.
    /// </summary>
    public class ValidatePerson : INotifyPropertyChanged, IDataErrorInfo {

        private string _Name = string.Empty;
        private string _Username = string.Empty;


        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        public string Name {
            get { return _Name; }
            set {
                _Name = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        public string Username {
            get { return _Username; }
            set {
                _Username = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Username"));
            }
        }


        public string this[string propertyName] //implementing the Idataerrorinfo from the interface
        {
            get {
                if (propertyName == "Username" && _Username != null) {
                    int iLen = 0;
                    try { iLen = _Username.Length; } catch (Exception) { }

                    // The length test runs before the database lookup, so names of 1 or 2
                    // characters never reach the query. From 3 characters on, every indexer call
                    // for Username runs a count query.
                    if (iLen > 0) {
                        if (iLen < 3) {
                            return "Username muss mindestens 3 Stellen lang sein.";
                        }
                        // The message is returned only when the count is exactly 0. A count of 1
                        // or more, or any other non-zero value from doGetCount, passes.
                        if (myValidateUserName(this._Username) == 0) {
                            return "Benutzername ungültig.";
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Appends the WHERE clause for strUser to the count query text, runs it on the connection
        /// returned by ClassStaticDB.getConnection, and then closes that connection. Because the
        /// binding engine can ask the indexer repeatedly, each query for a name of 3 or more
        /// characters opens and closes this connection again.
        /// </summary>
        private int myValidateUserName(string strUser) {

            string strQry = Class_Sql_Benutzer.getQryCount();
            strQry += Class_Sql_Benutzer.getWhereBenutzer(strUser);

            gh_lib.ClassMyLib myLib = new gh_lib.ClassMyLib();
            // The second argument is passed as null; the count returned here is what the indexer
            // compares with 0.
            int iCount = myLib.doGetCount(ClassStaticDB.getConnection(), null, strQry);
           
            ClassStaticDB.closeConnection();
            return iCount;
        }

        public string Error {
            get { return null; }
        }
    }

    /// <summary>
    /// Binding model for choosing a time sheet. All four fields must be whole numbers when they are
    /// filled in, and they start null.
    /// </summary>
    public class ValidateStdZettelAuswahl : INotifyPropertyChanged, IDataErrorInfo {

        ClassFm myMsg = new ClassFm();

        private string _StdZtl;
        private string _KdNr;
        private string _AuftragsNr;
        private string _Kostenstelle;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }

        public string StdZtl {
            get { return _StdZtl; }
            set {
                _StdZtl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StdZtl"));
            }
        }

        public string KdNr {
            get { return _KdNr; }
            set {
                _KdNr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("KdNr"));
            }
        }

        public string AuftragsNr {
            get { return _AuftragsNr; }
            set {
                _AuftragsNr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AuftragsNr"));
            }
        }

        public string Kostenstelle {
            get { return _Kostenstelle; }
            set {
                _Kostenstelle = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Kostenstelle"));
            }
        }


        /// <summary>
        /// Each name gets the same TryParse rule. As in ValidateKst, a null field throws on Length
        /// inside the empty catch and passes as valid, and any name not listed returns null.
        /// </summary>
        public string this[string propertyName] //implementing the Idataerrorinfo from the interface
        {
            get {
                if (propertyName == "KdNr") {
                    {
                        int iLen = 0;
                        try { iLen = _KdNr.Length; } catch (Exception) { }

                        if (iLen > 0) {
                            long input = 0;
                            if (!long.TryParse(_KdNr, out input)) {
                                return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                            }
                        }
                    }
                }

                if (propertyName == "StdZtl") {
                    {
                        int iLen = 0;
                        try { iLen = _StdZtl.Length; } catch (Exception) { }

                        if (iLen > 0) {
                            long input = 0;
                            if (!long.TryParse(_StdZtl, out input)) {
                                return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                            }
                        }
                    }
                }

                if (propertyName == "AuftragsNr") {
                    {
                        int iLen = 0;
                        try { iLen = _AuftragsNr.Length; } catch (Exception) { }

                        if (iLen > 0) {
                            long input = 0;
                            if (!long.TryParse(_AuftragsNr, out input)) {
                                return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                            }
                        }
                    }
                }

                if (propertyName == "Kostenstelle") {
                    {
                        int iLen = 0;
                        try { iLen = _Kostenstelle.Length; } catch (Exception) { }

                        if (iLen > 0) {
                            long input = 0;
                            if (!long.TryParse(_Kostenstelle, out input)) {
                                return myMsg.myGetMsg(ClassFm.enumMsg.Feld_nicht_numerisch);
                            }
                        }
                    }
                }

                return null;

            }
        }

        /// <summary>
        /// Always null, as in the other models, so only field-level messages are shown.
        /// </summary>
        public string Error {
            get { return null; }
        }
    }

    /// <summary>
    /// DataContext der Seite PageMitarbeiter; die Seite bindet keine Eingabefelder, daher gibt es nichts zu prüfen.
    /// </summary>
    public class ValidateMa {
    }

    /// <summary>
    /// DataContext der Seite PageFuncGruppen; die Seite bindet keine Eingabefelder, daher gibt es nichts zu prüfen.
    /// </summary>
    public class ValidateGruppe {
    }

    /// <summary>
    /// DataContext der Seiten PageAuftrag und PageAuftragRename; sie binden keine Eingabefelder, daher gibt es nichts zu prüfen.
    /// </summary>
    public class ValidateAuftrag {
    }
}
