/*
 * Reads and writes customer rows of the tc_customer table through OLE DB. Lookups build a select
 * string with the search value passed through EscapeSql, then hand it to the base FillDataSet with
 * a new tc_customerData and the table name. Single-row writes work in one of two ways: they build
 * SQL text from escaped values, or they pass a '?' command and column names to ExecuteRowCommand.
 * Set-based writes add parameters from GetParms to the base adapter's commands and call Update.
 * Both constructors fill _parms from GetParms before any of this runs, and the DataSet methods
 * index into it by position.
 */
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

namespace pos.ClientDataAccess
{
    public class tc_customerDA : _OleDbDABase
    {
        const string mGetAll = "select * from tc_customer";

        /// <summary>
        /// Passes true to the base constructor, the same as calling tc_customerDA(true).
        /// </summary>
        public tc_customerDA()
            : base(true)
        {
            // _parms must be set here because InsertDataByDataSet adds every item of it, and
            // DeleteDataByDataSet takes item 0, with no check for null.
            _parms = GetParms();
        }

        public tc_customerDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside quotes in SQL text: O'Neil becomes
        /// O''Neil. A null value gives empty text.
        /// </summary>
        private static string EscapeSql(String value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns text into a number literal for SQL text. It trims the value, tries the current
        /// culture first and then the invariant one, and prints the result with the invariant
        /// format. For example, " 12,50 " under a culture with a comma decimal point parses to
        /// 12.50 and comes back as "12.50". Text that neither culture accepts, including empty or
        /// null text, throws FormatException.
        /// </summary>
        private static string SqlNumber(String value)
        {
            decimal number;
            String text = value == null ? "" : value.Trim();
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number)
                && !decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                throw new FormatException("Invalid numeric value: " + text);
            return number.ToString(CultureInfo.InvariantCulture);
        }

        public tc_customerData GetDataAll()
        {
            // mGetAll has no where clause, so every customer row is loaded.
            return (tc_customerData)FillDataSet(new tc_customerData(), mGetAll, "tc_customer");
        }

        public tc_customerData GetDataByCardNo(String cardNo)
        {
            // The left join adds st_name from tc_Store. A customer whose store has no match in
            // tc_Store still comes back, with st_name null.
            String cmdText= "select a.*,b.st_name from (tc_customer a left join tc_Store b on  a.store = b.store) where card_no='" + EscapeSql(cardNo) + "' ";
            return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
        public tc_customerData GetDataByVipNo(String vipno)
        {
            String cmdText = "select * from tc_customer where vipno='" + EscapeSql(vipno) + "' ";
            return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
         public tc_customerData GetDataByVipName(String vipname)
        {
          String  cmdText = "select * from tc_customer where vip_name='" + EscapeSql(vipname) + "' ";
          return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
        public tc_customerData GetDataByPhone1(String phone)
        {
            // Matches any phone that contains the value. An empty value gives like '%%', which
            // matches every row whose phone is not null.
            String cmdText = "select * from tc_customer where phone like '%" + EscapeSql(phone) + "%' ";
            return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
        public tc_customerData GetDataByVipID(String vipid)
        {
            // Exact match on id_no. GetDataByVipID1 below does the substring search instead.
            String cmdText = "select * from tc_customer where id_no='" + EscapeSql(vipid) + "' ";
            return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
        public tc_customerData GetDataByVipID1(String vipid)
        {
            // A substring match with the OLE DB wildcard '%', as in GetDataByPhone1.
            String cmdText = "select * from tc_customer where id_no like '%" + EscapeSql(vipid) + "%' ";
            return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
        public tc_customerData GetDataByPhone(String phonenum)
        {
            // Unlike GetDataByPhone1, the whole phone must equal the value.
            String cmdText = "select * from tc_customer where phone='" + EscapeSql(phonenum) + "' ";
            return (tc_customerData)FillDataSet(new tc_customerData(), cmdText, "tc_customer");
        }
      
        public bool InsertRow(DataRow row)
        {
            // Values come from each field's ToString, so a DBNull field becomes empty text. The
            // text fields are escaped and quoted, while disc_type is written without quotes as a
            // number.
            String vipno = EscapeSql(row["vipno"].ToString());
            String disc_type = row["disc_type"].ToString();
            String card_no = EscapeSql(row["card_no"].ToString());
            String vip_name = EscapeSql(row["vip_name"].ToString());
            String sex = EscapeSql(row["sex"].ToString());
            String birthday = EscapeSql(row["birthday"].ToString());
            String valid_date = EscapeSql(row["valid_date"].ToString());
            String store = EscapeSql(row["store"].ToString());
            // Empty disc_type, as from DBNull, becomes 0 first, because SqlNumber throws
            // FormatException on empty text.
            if (disc_type.Length == 0) disc_type = "0";
            disc_type = SqlNumber(disc_type);

            string cmdText = @"insert into tc_customer(vipno,disc_type,card_no,vip_name,sex,birthday,valid_date,store) values('" 
                + vipno + "'," + disc_type + ",'" + card_no + "','" + vip_name + "','" + sex + "','" + birthday 
                + "','" + valid_date + "','" + store + "')";
            // True only when at least one row is inserted.
            return OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText) > 0;
        }

        public bool UpdateRow(DataRow row)
        {
            // vipno is the key and is listed last. The column names below follow the order of the
            // ? marks, because OLE DB binds parameters by position, not by name.
            string cmdText = "update tc_customer set disc_type=?,card_no=?,vip_name=?,sex=?,birthday=?,valid_date=?,store=? where vipno=?";
            // Any count of zero or more gives true, so an update whose vipno matches no row still
            // reports success.
            return ExecuteRowCommand(cmdText, row, "disc_type", "card_no", "vip_name", "sex", "birthday", "valid_date", "store", "vipno") >= 0;
        }

        public bool DeleteRow(DataRow row)
        {
            String vipno = EscapeSql(row["vipno"].ToString());

            string cmdText = "delete from tc_customer where vipno='" + vipno + "' ";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText);

            // Zero deleted rows still counts as success.
            return result >= 0;
        }

        public bool DeleteAll()
        {
            // Removes every customer row, with no filter.
            string cmdText = "delete from tc_customer";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText);
            return result >= 0;
        }

        /// <summary>
        /// Runs the caller's whole select text as given and reports whether it returns at least one
        /// row. A null reader gives false.
        /// </summary>
        public bool CheckVipCondition(String cmdText)
        {
            OleDbDataReader reader = OleDbHelp.ExecuteReader(cmdText);
            bool isExist = false;
            if (reader == null)
                return false;
            if (reader.HasRows)
                isExist = true;
            reader.Close();
            return isExist;
        }
   
        /// <summary>
        /// 下载检测该卡在门店上下发是否有权限使用
        /// </summary>
        public bool chkVipRange(String cardno,String storeid)
        {
            string cmdText = "";
            // a is the customer, b is the customer's own store, and c is the store passed in. A
            // row exists only when the card's store and storeid have the same storebuyer value.
            // For example, a card whose store has storebuyer X is accepted at every store whose
            // storebuyer is X, including its own.
            cmdText += "select a.* from tc_customer a,tc_store b,tc_store c ";
            cmdText += " where a.store = b.store and b.storebuyer = c.storebuyer ";
            cmdText += " and a.card_no = '" + EscapeSql(cardno) + "' and c.store = '" + EscapeSql(storeid) + "'";
            OleDbDataReader reader = OleDbHelp.ExecuteReader(cmdText);
            bool isExist = false;
            if (reader == null)
                return false;
            if (reader.HasRows)
                isExist = true;
            reader.Close();
            return isExist;
        }

        public Boolean InsertDataByDataSet(DataSet data)
        {
            // The insert text uses @ names, but OLE DB binds parameters by position. _parms must
            // therefore stay in the same order as the values list, with vipno first and abolished
            // last.
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_customer(vipno,disc_type,card_no,id_no,vip_name,vip_ename,sex,birthday,country,live_city,vip_address,post,phone,enter_date,valid_date,credit,email,fax,career_type,remark,[password],abolished) "
                                                        + " values(@vipno,@disc_type,@card_no,@id_no,@vip_name,@vip_ename,@sex,@birthday,@country,@live_city,@vip_address,@post,@phone,@enter_date,@valid_date,@credit,@email,@fax,@career_type,@remark,@password,@abolished)";
            for (int i = 0; i < _parms.Length; i++)
            {
                myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);
            }
            try
            {
                // The adapter runs the insert command for each row in the Added state of table
                // tc_customer, taking each value from the parameter's source column.
                myDbDataAdapter.Update(data, "tc_customer");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into false instead of being thrown to the
                // caller.
                ClientLogManager.WriteError(ex);
                return false;
            }
        }

        public Boolean DeleteDataByDataSet(DataSet data)
        {
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_customer where vipno=@vipno";
            // _parms[0] is @vipno with source column vipno, so moving it in GetParms would change
            // what this delete matches on.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[0]);
            try
            {
                myDbDataAdapter.Update(data, "tc_customer");
                return true;
            }
            catch (Exception ex)
            {
                ClientLogManager.WriteError(ex);
                return false;
            }
        }

        protected override OleDbParameter[] GetParms()
        {
            // Entries 0 to 21 follow the column order of the insert in InsertDataByDataSet. Each
            // parameter takes its value from the DataRow column named last, with the given OLE DB
            // type and size.
            OleDbParameter[] parms = {    //（0）vipno
                                            new OleDbParameter("@vipno", OleDbType.VarChar, 20, "vipno"),
                                            //（1）disc_type
                                             new OleDbParameter("@disc_type", OleDbType.Integer, 20, "disc_type"),
                                            //（2）card_no
                                             new OleDbParameter("@card_no", OleDbType.VarChar, 20, "card_no"),
                                            //（3）id_no
                                             new OleDbParameter("@id_no", OleDbType.VarChar, 20, "id_no"),
                                            //（4）vip_name
                                             new OleDbParameter("@vip_name", OleDbType.VarChar, 20, "vip_name"),
                                            //（5）vip_ename
                                             new OleDbParameter("@vip_ename", OleDbType.VarChar, 20, "vip_ename"),
                                            //（6）sex
                                             new OleDbParameter("@sex", OleDbType.VarChar, 1, "sex"),
                                            //（7）birthday
                                             new OleDbParameter("@birthday", OleDbType.VarChar, 20, "birthday"),
                                            //（8）country
                                             new OleDbParameter("@country", OleDbType.VarChar, 20, "country"),
                                            //（9）live_city
                                             new OleDbParameter("@live_city", OleDbType.VarChar, 20, "live_city"),
                                            //（10）vip_address
                                             new OleDbParameter("@vip_address", OleDbType.VarChar, 255, "vip_address"),
                                            //（11）post
                                             new OleDbParameter("@post", OleDbType.VarChar, 20, "post"),
                                            //（12）phone
                                             new OleDbParameter("@phone", OleDbType.VarChar, 255, "phone"),
                                            //（13）enter_date
                                             new OleDbParameter("@enter_date", OleDbType.DBDate, 20, "enter_date"),
                                            //（14）valid_date
                                             new OleDbParameter("@valid_date", OleDbType.DBDate, 20, "valid_date"),
                                            //（15）credit
                                             new OleDbParameter("@credit", OleDbType.Decimal, 16, "credit"),
                                            //（16）email
                                             new OleDbParameter("@email", OleDbType.VarChar, 255, "email"),
                                            //（17）fax
                                             new OleDbParameter("@fax", OleDbType.VarChar, 255, "fax"),
                                            //（18）career_type
                                             new OleDbParameter("@career_type", OleDbType.VarChar, 255, "career_type"),
                                            //（19）remark
                                             new OleDbParameter("@remark", OleDbType.VarChar, 255, "remark"),
                                            //（20）password
                                             new OleDbParameter("@password", OleDbType.VarChar, 20, "password"),
                                            //（21）abolished
                                             new OleDbParameter("@abolished", OleDbType.TinyInt, 1, "abolished")};
            return parms;
        }

    }
}
