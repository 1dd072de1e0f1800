/*
 * Contract for report classes that return an SQL string and build a WPF flow-document Table from
 * header, empty, detail, sum and footer rows.
 */
using System.Windows.Documents;
using gh_lib;

namespace QuadaRix.Berichte
{
	internal interface iClassBericht
	{
		string myGetSql_String();
		Table myFillTable();
		TableRow myGetRow_BerichtHeader(int nrColumns);
		TableRow myGetRow_Empty(int nrColumns);
		TableRowGroup myGetRow_Header(ref string[] strColumnNames);
		TableRowGroup myGetRowDetails();
		TableRow myGetSummenRow(string strSumme, string strText, decimal mStd, int nrColumns);
		TableRow myGetRowFooter(int nrColumns);
	}
}
