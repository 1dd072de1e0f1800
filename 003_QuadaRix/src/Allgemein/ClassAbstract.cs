/*
 * Holds shared declarations: an enum selecting one of two remote folders, numbered from 0, and a
 * struct grouping database file names, a path and connection settings.
 */
using System.Data.OleDb;

namespace QuadaRix.Allgemein {
    class ClassAbstract {
      public enum e_remote_path { 
        eSicherungsOrdner=0,
        eVersionChkOrdner
      }

        public struct s_db_dateien {
            public string strAccessDatei;
            public string strTestDatenbank;
            public string strPlzDatei;
            public string strPath;
            public string strSqlConnectionString;
            public string strOdbcConnectionFlag;
        }

    }
}
