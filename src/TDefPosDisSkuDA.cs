/*
 * Finds the discount promotions in force for one SKU at one store at a given time. It joins
 * promotion headers, their detail rules, store links and the tc_sku master in a single Jet SQL
 * query built from quote-doubled text and a '#'-free date.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;

namespace pos.ClientDataAccess
{
	public class TDefPosDisSkuDA : _OleDbDABase
	{

        public TDefPosDisSkuDA():base(true){}
		public TDefPosDisSkuDA(bool IsFilled):base(IsFilled){}

        public TDefPosDisSkuData GetDataByProCondition(string store,string sku,string datetime)
        {
            store = SqlText(store);
            sku = SqlText(sku);
            // Stripping '#' keeps the value from closing the #...# date literal it is placed in.
            datetime = SqlDate(datetime);
            // Minute-level datediff keeps promotions with DateBeg <= time <= DateEnd; for example,
            // DateBeg 09:00 and time 09:30 gives 30 >= 0. A detail row matches either the SKU
            // itself or its tc_sku style, and a SKU absent from tc_sku returns no rows at all.
            string cmdText = "SELECT a.flowno,a.posdisname,a.message,a.datebeg,a.dateend,a.creater,a.createtime," +
                "a.NoVipDisc, b.ExeType, b.ExeContent " +
                "FROM TDefPosDisSku AS a, TDefPosDisSkuDt AS b, TDefPosDisSkuRel AS c ,tc_sku as d " +
                "WHERE a.FlowNo = b.FlowNo and c.FlowNo = a.FlowNo and store = '" + store + "' " +
                "and d.sku = '" + sku + "' " +
                "and datediff('n',a.DateBeg ,#" + datetime +
                "#) >= 0  and datediff('n',a.Dateend, #" + datetime +
                "#) <= 0  and ( b.sku = '" + sku + "' or (b.sku = d.style and d.sku = '" +
                sku + "')) and c.abolished = 0 ";
            return (TDefPosDisSkuData)FillDataSet(new TDefPosDisSkuData(), cmdText, "TDefPosDisSku");
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlDate(string value)
        {
            return value == null ? null : value.Replace("#", "");
        }
    }
}
