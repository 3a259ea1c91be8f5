/*
 * Reads and writes payment-method rows of tc_payway through OLE DB. Selects are fixed strings
 * passed with a new tc_paywayData to the base FillDataSet. InsertRow and DeleteRow build SQL text
 * from values escaped by EscapeSql, UpdateRow hands a '?' command and column names to
 * ExecuteRowCommand, and DeleteAll clears the table.
 */
using System;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;
using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;
namespace pos.ClientDataAccess
{
    public class tc_paywayDA:_OleDbDABase
    {
        /// <summary>
        /// Leaves out the row whose payway is '0'; mgetfull keeps it.
        /// </summary>
        const string mGetAll = "select * from tc_payway where payway<>'0'";
        const string mgetfull = "select * from tc_payway";
        /// <summary>
        /// Besides dropping payway '0', keeps only rows with IfCashCard equal to 0 and also drops
        /// payway '98'.
        /// </summary>
        const string mGetNoCashCard = "select * from tc_payway where payway<>'0' and IfCashCard = 0 and payway <> '98'";
        public tc_paywayDA()
            : base(true)
        {
            _parms = GetParms();
        }
        public tc_paywayDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted SQL text; null gives empty text.
        /// </summary>
        private static string EscapeSql(String value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public tc_paywayData GetDataAll()
        {
            return (tc_paywayData)FillDataSet(new tc_paywayData(), mGetAll, "tc_payway");
        }
        
        public tc_paywayData GetDataFull()
        {
            return (tc_paywayData)FillDataSet(new tc_paywayData(), mgetfull, "tc_payway");
        }

        public tc_paywayData GetDataNoCashCard()
        {
            return (tc_paywayData)FillDataSet(new tc_paywayData(), mGetNoCashCard, "tc_payway");
        }

        public bool InsertRow(DataRow row)
        {
            String payway = EscapeSql(row["payway"].ToString());
            String describ = EscapeSql(row["describ"].ToString());
            String abolished = EscapeSql(row["abolished"].ToString());
            // An empty abolished, as from DBNull, becomes 0, and it is still written inside
            // quotes.
            if (abolished.Length == 0) abolished = "0";
            string cmdText="insert into tc_payway(payway,describ,abolished) values('"+payway+"','"+describ+"','"+abolished+"')";
            // True only when at least one row is inserted.
            return OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText) > 0;
        }

        public bool UpdateRow(DataRow row)
        {
            // describ comes first and payway last, matching the ? marks, which are bound by
            // position.
            string cmdText = "update tc_payway set describ=? where payway=?";
            return ExecuteRowCommand(cmdText, row, "describ", "payway") >= 0;
        }

        public bool DeleteRow(DataRow row)
        {
            String payway = EscapeSql(row["payway"].ToString());

            string cmdText = "delete from tc_payway where payway='" + payway + "' ";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText);

            // Zero deleted rows still gives true.
            return result >= 0;
        }

        public bool DeleteAll()
        {
            string cmdText = "delete from tc_payway";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText);
            return result >= 0;
        }

        protected override OleDbParameter[] GetParms()
        {
            OleDbParameter[] parms = {    //（0）payway
                                            new OleDbParameter("@payway", OleDbType.VarChar,4, "vipno"),
                                            //（1）describ
                                             new OleDbParameter("@describ", OleDbType.Integer,30, "disc_type"),
                                            //（2）abolished
                                            new OleDbParameter("@abolished", OleDbType.TinyInt, 1, "abolished")
                                     };
            return parms;
        }

    }
    
}
