/*
 * Holds one report line: a StrKstBez label, a StrGrpBez label and a decimal hours array of
 * caller-chosen length, which the monthly report sizes to one slot per day plus a final total
 * slot.
 */
namespace QuadaRix.Berichte
{
    internal class ClassArray_InZeile
    {
        private string strKstBez;
        private string strGrpBez;
        private decimal[] mStunden;

        public string StrKstBez
        {
            get { return strKstBez; }
        }

        public string StrGrpBez
        {
            get { return strGrpBez; }
        }

        public decimal[] MStunden
        {
            get { return mStunden; }
            set { mStunden = value; }
        }

        public ClassArray_InZeile(string strBezKst, string strBezGruppe, int iColumns)
        {
            this.strKstBez = strBezKst;
            this.strGrpBez = strBezGruppe;
            this.mStunden = new decimal[iColumns];
        }
    }
}
