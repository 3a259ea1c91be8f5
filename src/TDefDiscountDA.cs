/*
 * Creates and reads the TDefDiscount table. Adddiscount runs the CREATE TABLE statement, and the
 * two getters fill TDefDiscountData with either every row or the rows for one VIP type.
 */
using System;
using System.Data;
using System.Data.OleDb;
using pos.ClientDataModel;
using pos.ClientDataAccess.DABase;
namespace pos.ClientDataAccess
{
    public class TDefDiscountDA : _OleDbDABase
    {
        public TDefDiscountDA() : base(true)
        {
            _parms = GetParms();
        }
        public TDefDiscountDA(bool isFill)
            : base(isFill)
        {       
            _parms = GetParms();        
        }
        public bool Adddiscount()
        {
            // flowno is an AUTOINCREMENT key, and normaldis and twicedis are memo columns. Any
            // non-negative count from the helper is treated as success.
            string commandText = "CREATE TABLE TDefDiscount(flowno AUTOINCREMENT,id int,viptype string,normaldis  memo,twicedis memo)";
            int num = OleDbHelp.ExecuteNonQuery(CommandType.Text, commandText);
            return num >= 0;
        }
        public TDefDiscountData GetDiscount()
        {
            string commandText = "select * from TDefDiscount";
            return (TDefDiscountData)FillDataSet(new TDefDiscountData(), commandText, "TDefDiscount");
        }

        public TDefDiscountData GetVIPDiscount(string viptype)
        {
            // Doubling quotes keeps viptype inside the literal. A null viptype concatenates as
            // empty text, so it matches viptype = ''.
            string commandText = "select * from TDefDiscount where viptype = '" + (viptype == null ? viptype : viptype.Replace("'", "''")) + "' ";
            return (TDefDiscountData)FillDataSet(new TDefDiscountData(), commandText, "TDefDiscount");

                
        }

        

    }
}
