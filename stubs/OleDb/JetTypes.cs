// Stand-in for the Jet/ACE OLE DB provider used where Windows' OleDb is absent, over SQLite:
// Jet data types, the values Jet returns for them, and the Jet functions registered in SQLite.
//
// Storage: every Jet type is declared in SQLite under one fixed name (SqliteDecl), so the
// declared type read back from SQLite tells the Jet type. Dates are text 'yyyy-MM-dd HH:mm:ss'
// (sorts and compares like dates), booleans are -1/0 as in Jet, Currency/Decimal are numbers.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetTypes
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>SQLite declaration for a Jet type name (upper case) and its "(n[,m])" arguments.</summary>
        public static string SqliteDecl(string jet, string args, out bool counter)
        {
            counter = false;
            switch (jet)
            {
                case "TEXT": case "VARCHAR": case "CHAR": case "CHARACTER": case "STRING": case "ALPHANUMERIC":
                case "NCHAR": case "NVARCHAR": case "NATIONAL":
                    // Through OLE DB (ANSI-92) a TEXT without size is a memo, with size a Text(n).
                    return args == null ? (jet == "TEXT" ? "LONGTEXT" : "VARCHAR(255)") : "VARCHAR" + args;
                case "MEMO": case "LONGTEXT": case "LONGCHAR": case "NOTE": case "NTEXT": return "LONGTEXT";
                case "BYTE": case "TINYINT": case "INTEGER1": return "TINYINT";
                case "SHORT": case "SMALLINT": case "INTEGER2": return "SMALLINT";
                case "LONG": case "INT": case "INTEGER": case "INTEGER4": case "LONGINTEGER": return "INT";
                case "COUNTER": case "AUTOINCREMENT": case "IDENTITY": counter = true; return "INTEGER";
                case "SINGLE": case "REAL": case "FLOAT4": case "IEEESINGLE": return "FLOAT4";
                case "DOUBLE": case "FLOAT": case "FLOAT8": case "IEEEDOUBLE": case "NUMBER": return "DOUBLE";
                case "CURRENCY": case "MONEY": return "CURRENCY";
                case "DECIMAL": case "NUMERIC": case "DEC": return "DECIMAL" + (args ?? "(18,0)");
                case "DATETIME": case "DATE": case "TIME": case "TIMESTAMP": return "DATETIME";
                case "BIT": case "YESNO": case "LOGICAL": case "LOGICAL1": case "BOOLEAN": return "BIT";
                case "BINARY": case "VARBINARY": case "LONGBINARY": case "IMAGE": case "OLEOBJECT": case "GENERAL": return "BLOB";
                case "GUID": case "UNIQUEIDENTIFIER": return "GUID";
            }
            throw new OleDbException("Syntax error in field definition (unknown type " + jet + ").");
        }

        /// <summary>SQLite declaration for a CLR type (SELECT INTO of an expression column).</summary>
        public static string SqliteDecl(Type t)
        {
            if (t == typeof(int)) return "INT";
            if (t == typeof(short)) return "SMALLINT";
            if (t == typeof(byte)) return "TINYINT";
            if (t == typeof(double)) return "DOUBLE";
            if (t == typeof(float)) return "FLOAT4";
            if (t == typeof(decimal)) return "CURRENCY";
            if (t == typeof(DateTime)) return "DATETIME";
            if (t == typeof(bool)) return "BIT";
            if (t == typeof(byte[])) return "BLOB";
            return "LONGTEXT";
        }

        public static string BaseName(string decl)
        {
            if (string.IsNullOrWhiteSpace(decl)) return null;
            int i = decl.IndexOf('(');
            return (i < 0 ? decl : decl.Substring(0, i)).Trim().ToUpperInvariant();
        }

        public static bool IsText(string decl)
        {
            string b = BaseName(decl);
            return b == "VARCHAR" || b == "LONGTEXT";
        }

        /// <summary>CLR type Jet returns for a declared type; null when unknown.</summary>
        public static Type ClrType(string decl)
        {
            switch (BaseName(decl))
            {
                case "INT": case "INTEGER": case "LONG": return typeof(int);
                case "SMALLINT": return typeof(short);
                case "TINYINT": return typeof(byte);
                case "FLOAT4": return typeof(float);
                case "DOUBLE": return typeof(double);
                case "CURRENCY": case "DECIMAL": return typeof(decimal);
                case "DATETIME": return typeof(DateTime);
                case "BIT": return typeof(bool);
                case "BLOB": return typeof(byte[]);
                // A GUID column is read back as a string in this stub, whereas Jet through OleDb
                // returns System.Guid values for it.
                case "VARCHAR": case "LONGTEXT": case "TEXT": case "GUID": return typeof(string);
            }
            return null;
        }

        /// <summary>OLE DB type code (DBTYPE_*) as GetSchema and GetSchemaTable report it.</summary>
        public static int OleDbCode(Type t)
        {
            if (t == typeof(short)) return 2;
            if (t == typeof(int)) return 3;
            if (t == typeof(float)) return 4;
            if (t == typeof(double)) return 5;
            if (t == typeof(DateTime)) return 7;
            if (t == typeof(bool)) return 11;
            if (t == typeof(byte)) return 17;
            // Currency columns come out as decimal and so report 131 (DBTYPE_NUMERIC) here, while
            // Jet reports a Currency column as 6 (DBTYPE_CY).
            if (t == typeof(decimal)) return 131;
            if (t == typeof(byte[])) return 128;
            // Everything else, GUID columns included, reports 130 (DBTYPE_WSTR) here, where Jet
            // reports a GUID column as 72 (DBTYPE_GUID).
            return 130;
        }

        /// <summary>Maximum length of a text column: n for VARCHAR(n), the memo size for LONGTEXT.</summary>
        public static int TextLength(string decl)
        {
            if (BaseName(decl) == "LONGTEXT") return 536870910;
            int i = decl.IndexOf('(');
            return i > 0 && int.TryParse(decl.Substring(i + 1).TrimEnd(')', ' '), out int n) ? n : 255;
        }

        #region values
        public static string Canonical(DateTime d) => d.ToString(DateFormat, CultureInfo.InvariantCulture);

        /// <summary>Text to date as Jet converts it: canonical/ISO, then the user's culture, then invariant (US).</summary>
        public static bool TryParseDate(string s, bool usFirst, out DateTime d)
        {
            s = s.Trim();
            if (DateTime.TryParseExact(s, new[] { DateFormat, "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return true;
            CultureInfo first = usFirst ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
            CultureInfo second = usFirst ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
            return s.Length > 0 && (DateTime.TryParse(s, first, DateTimeStyles.AllowWhiteSpaces, out d)
                || DateTime.TryParse(s, second, DateTimeStyles.AllowWhiteSpaces, out d));
        }

        public static DateTime ToDate(object v)
        {
            if (v is DateTime dt) return dt;
            if (v is string s)
            {
                if (TryParseDate(s, false, out DateTime d)) return d;
                throw new InvalidCastException("Not a date: '" + s + "'");
            }
            return DateTime.FromOADate(Convert.ToDouble(v, CultureInfo.InvariantCulture));
        }

        /// <summary>A value read from SQLite, as the CLR type Jet returns for the column.</summary>
        public static object ToJet(object v, Type t)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (t == null || t == v.GetType()) return v;
            if (t == typeof(string)) return JetString(v);
            if (t == typeof(DateTime)) return ToDate(v);
            if (t == typeof(bool)) return v is string bs ? (bs == "-1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
            if (t == typeof(byte[])) return v is string b ? Text.Encoding.UTF8.GetBytes(b) : v;
            if (v is string str && t != typeof(string)) v = decimal.Parse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            if (t == typeof(decimal) && v is double dv) return Convert.ToDecimal(dv); // 15 significant digits, as Jet
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        /// <summary>A parameter value as it is stored.</summary>
        public static object ToSqlite(object v, bool dateContext)
        {
            switch (v)
            {
                case null: case DBNull: return DBNull.Value;
                case DateTime d: return Canonical(d);
                case DateTimeOffset o: return Canonical(o.DateTime);
                case bool b: return b ? -1 : 0;
                case decimal m: return (double)m;
                case float f: return (double)f;
                case string s when dateContext: return TryParseDate(s, false, out DateTime ds) ? Canonical(ds) : s;
                case Guid g: return g.ToString("B");
            }
            return v;
        }

        /// <summary>A value as text, the way Jet converts it for &amp;, Left, Right</summary>
        public static string JetString(object v)
        {
            switch (v)
            {
                case null: case DBNull: return null;
                case string s when s.Length != 19: return s;
                case double d: return d.ToString(CultureInfo.CurrentCulture);
                // Any 19-character text shaped like the canonical date format is turned into a
                // culture date string here, even when it comes from a text column, whereas Jet's
                // &, Left and Right leave text values unchanged.
                case string s when s.Length == 19 && s[4] == '-' && s[10] == ' ' && TryParseDate(s, false, out DateTime dt):
                    return dt.TimeOfDay == TimeSpan.Zero ? dt.ToString("d", CultureInfo.CurrentCulture) : dt.ToString("G", CultureInfo.CurrentCulture);
                case byte[] b: return Text.Encoding.UTF8.GetString(b);
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
        #endregion

        #region functions
        static bool IsNull(object o) => o == null || o is DBNull;

        static DateTime DateAdd(string interval, double n, DateTime d)
        {
            switch (interval.ToLowerInvariant())
            {
                case "yyyy": return d.AddYears((int)n);
                case "q": return d.AddMonths(3 * (int)n);
                case "m": return d.AddMonths((int)n);
                case "ww": return d.AddDays(7 * (int)n);
                case "h": return d.AddHours((int)n);
                case "n": return d.AddMinutes((int)n);
                case "s": return d.AddSeconds((int)n);
                case "y": case "d": case "w": return d.AddDays(n);
            }
            throw new ArgumentException("Invalid procedure call: DateAdd('" + interval + "')");
        }

        static int DatePart(string interval, DateTime d)
        {
            switch (interval.ToLowerInvariant())
            {
                case "yyyy": return d.Year;
                case "q": return (d.Month + 2) / 3;
                case "m": return d.Month;
                case "y": return d.DayOfYear;
                case "d": return d.Day;
                case "w": return (int)d.DayOfWeek + 1;
                case "ww": return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                case "h": return d.Hour;
                case "n": return d.Minute;
                case "s": return d.Second;
            }
            throw new ArgumentException("Invalid procedure call: DatePart('" + interval + "')");
        }

        /// <summary>Registers the Jet functions the rewritten SQL calls.</summary>
        public static void Register(SqliteConnection c)
        {
            c.CreateFunction("jet_now", () => Canonical(DateTime.Now));
            c.CreateFunction("jet_date", () => Canonical(DateTime.Today));
            c.CreateFunction("DateAdd", (object i, object n, object d) => IsNull(n) || IsNull(d) ? null
                : Canonical(DateAdd(Convert.ToString(i), Convert.ToDouble(n, CultureInfo.InvariantCulture), ToDate(d))));
            c.CreateFunction("DatePart", (object i, object d) => IsNull(d) ? (int?)null : DatePart(Convert.ToString(i), ToDate(d)));
            c.CreateFunction("Year", (object d) => IsNull(d) ? (int?)null : ToDate(d).Year);
            c.CreateFunction("IsNumeric", (object v) => v is long || v is double
                || (v is string s && s.Trim().Length > 0 && double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out _)) ? -1 : 0);
            c.CreateFunction("Left", (object s, object n) => JetString(s) is string t ? t.Substring(0, Math.Min(t.Length, Convert.ToInt32(n))) : null);
            c.CreateFunction("Right", (object s, object n) => JetString(s) is string t ? t.Substring(t.Length - Math.Min(t.Length, Convert.ToInt32(n))) : null);
            // Jet's &: Null counts as "", the result is Null only when every operand is Null.
            c.CreateFunction("jet_cat", (object[] a) =>
            {
                Text.StringBuilder sb = null;
                foreach (object o in a) { string s = JetString(o); if (s != null) (sb ??= new Text.StringBuilder()).Append(s); }
                return sb?.ToString();
            });
        }
        #endregion
    }
}
