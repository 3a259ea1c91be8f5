/*
 * Reads and writes the discount rules in tc_posdiscount and, through GetDataSkuPolicy, reads the
 * SKU discount rows in TDefPosDisSku that are linked to a store. Every query is SQL text: strings
 * go through EscapeSql and numbers through SqlNumber before they are joined in, and FillDataSet
 * loads the result into a new typed data set. InsertRow builds one insert by hand, and UpdateRow
 * passes '?' columns to ExecuteRowCommand. The DataSet methods set up the base adapter with
 * parameters from GetParms and call Update, logging any failure and returning false.
 */
using System;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using pos.ClientConfig;
namespace pos.ClientDataAccess
{
   public class tc_posdiscountDA:_OleDbDABase
{
   const string mGetAll = "select * from tc_posdiscount";

        public tc_posdiscountDA()
            : base(true)
        {
            // Fills _parms, which DeleteDataByDataSet indexes at position 1.
            _parms = GetParms();
        }

        public tc_posdiscountDA(bool isFill)
            : base(isFill)
        {
            _parms = GetParms();
        }

        /// <summary>
        /// Same quote doubling as elsewhere: O'Neil becomes O''Neil, and null gives empty text.
        /// </summary>
        private static string EscapeSql(String value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Used for id and flowno values, which are written without quotes. For example, " 7 "
        /// gives 7, while text that neither culture parses throws FormatException before any SQL
        /// runs.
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

        public tc_posdiscountData GetDataAll()
        {
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), mGetAll, "tc_posdiscount");
        }

        public tc_posdiscountData GetDataByStore(String store)
        {
            
            String cmdText = "select * from tc_posdiscount where store='" + EscapeSql(store) + "' ";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }

        public tc_posdiscountData GetDataByType(Int32 itype)
        {
            if (itype.ToString().Length == 0)
                itype = 0;
            // itype is an Int32, so it goes into the text unquoted and needs no escaping.
            String cmdText = "select * from tc_posdiscount where Type=" + itype + "  ";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }

        public TDefPosDisSkuData GetDataSkuPolicy(String store)
        {
            // Joins each SKU policy to its link rows on flowno. A policy comes back once for each
            // link row that names this store.
            String cmdText = "select a.* from TdefPosDisSku as a,TdefPosDisSkuRel as b where  a.flowno=b.flowno and b.store='" + EscapeSql(store)+ "' ";
            return (TDefPosDisSkuData)FillDataSet(new TDefPosDisSkuData(), cmdText, "TDefPosDisSku");
        }

        public TDefPosDisSkuData GetDataSkuPolicy(String store,String flowno)
        {
            // flowno passes through SqlNumber, so a non-numeric value throws FormatException
            // instead of reaching the query.
            String cmdText = "select a.* from TdefPosDisSku as a,TdefPosDisSkuRel as b where  a.flowno=b.flowno and b.store='" + EscapeSql(store) + "' and a.flowno="+SqlNumber(flowno)+"";

            return (TDefPosDisSkuData)FillDataSet(new TDefPosDisSkuData(), cmdText, "TDefPosDisSku");
        }


        public tc_posdiscountData GetDataByType(Int32 itype,String tempposid)
        {
            if (itype.ToString().Length == 0)
                itype = 0;
            // Filters on both Type and the id given as tempposid, with tempposid escaped and
            // written in quotes.
            String cmdText = "select * from tc_posdiscount where Type="+ itype +" and id = '"+EscapeSql(tempposid)+"' ";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }
        public tc_posdiscountData GetDataByStoreType(String store, Int32 itype,String billdate)
        {
            // The range is inclusive at both ends and compared as text. Datebegin and Dateend are
            // VarChar of length 10 in GetParms, so billdate must use the same format as the stored
            // values for the range to hold.
            String cmdText = "select * from tc_posdiscount where Type=" + itype + " and Store='" + EscapeSql(store) + "' and Datebegin<= '"+EscapeSql(billdate)+"' and Dateend>='"+EscapeSql(billdate)+"' ";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }
        public tc_posdiscountData GetDataByStoreType(String store, Int32 itype)
        {
            // Returns all rules of this type for the store except those with Exestyle 5, with no
            // date filter.
            String cmdText = "select * from tc_posdiscount where Type=" + itype + " and Store='" + EscapeSql(store) + "' and Exestyle <>5";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }
        public tc_posdiscountData GetDataByStoreType(String store, Int32 itype,String posid,String test)
        {
            // posid is turned into a number literal by SqlNumber, so a non-numeric value throws
            // FormatException.
            String cmdText = "select * from tc_posdiscount where Type=" + itype + " and Store='" + EscapeSql(store) + "' and id=" + SqlNumber(posid) + "";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }
        public tc_posdiscountData GetDataByStoreTypeDate(String sku,String store, Int32 itype,String date)
        {
            // Skucondition must equal sku as a whole, on top of the store, type and date filters.
            String cmdText = "select * from tc_posdiscount where Type=" + itype + " and Store='" + EscapeSql(store) + "' and  Datebegin <= '"+EscapeSql(date)+"' and Dateend > + '"+EscapeSql(date)+"' and Skucondition = '"+EscapeSql(sku)+"'";
            return (tc_posdiscountData)FillDataSet(new tc_posdiscountData(), cmdText, "tc_posdiscount");
        }
        public bool InsertRow(DataRow row)
        {
            // ConditionDes, Describe, Execontent, Message, name, Skucondition and Vipcondition are
            // read as they are and escaped below. The other fields go through EscapeSql at once.
            String ConditionDes = row["ConditionDes"].ToString();
            String Creater = EscapeSql(row["Creater"].ToString());
            String Createtime = EscapeSql(row["Createtime"].ToString());
            String Datebegin = EscapeSql(row["Datebegin"].ToString());
            String Dateend = EscapeSql(row["Dateend"].ToString());
            String Describe = row["Describe"].ToString();
            String Execontent = row["Execontent"].ToString();
            String Exestyle = EscapeSql(row["Exestyle"].ToString());
            String id = EscapeSql(row["id"].ToString());
            String Message = row["Message"].ToString();
            String name = row["name"].ToString();
            String Novipdiscount = EscapeSql(row["Novipdiscount"].ToString());
            String Skucondition = row["Skucondition"].ToString();
            String Store = EscapeSql(row["Store"].ToString());
            String Type = EscapeSql(row["Type"].ToString());
            String Vipcondition = row["Vipcondition"].ToString();
            String abolished = EscapeSql(row["abolished"].ToString());
            // Empty abolished becomes 0 before it is quoted.
            if (abolished.Length == 0) abolished = "0";

            // Each check doubles single quotes the same way EscapeSql does; text without a quote
            // is left unchanged.
            if (ConditionDes.IndexOf("'") >= 0) ConditionDes = ConditionDes.Replace("'", "''");
            if (Message.IndexOf("'") >= 0) Message = Message.Replace("'", "''");
            if (Describe.IndexOf("'") >= 0) Describe = Describe.Replace("'", "''");
            if (name.IndexOf("'") >= 0) name = name.Replace("'", "''");
            if (Skucondition.IndexOf("'") >= 0) Skucondition = Skucondition.Replace("'", "''");
            if (Vipcondition.IndexOf("'") >= 0) Vipcondition = Vipcondition.Replace("'", "''");
            if (Execontent.IndexOf("'") >= 0) Execontent = Execontent.Replace("'", "''");

            // Createtime is wrapped in '#', the date literal form of Access SQL, so it must be
            // text the provider can read as a date. Every other value is quoted.
            string cmdText = @"insert into tc_posdiscount(abolished,[id],ConditionDes,[Creater],[Createtime],[Datebegin],[Dateend],[Describe],[Execontent],[Exestyle],[Message],[name],Novipdiscount,Skucondition,Store,[Type],Vipcondition) values('" + abolished + "','" + id + "','" + ConditionDes + "','" + Creater + "',#" + Createtime + "#,'" + Datebegin + "','" + Dateend + "','" + Describe + "','" + Execontent + "','" + Exestyle + "','" + Message + "','" + name + "','" + Novipdiscount + "','" + Skucondition + "','" + Store + "','" + Type + "','" + Vipcondition + "')";
            // True only when at least one row is inserted.
            return OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText) > 0;
        }

        public bool DeleteRow(DataRow row)
        {
            // id goes through SqlNumber, so the delete compares a numeric id and throws
            // FormatException for text that does not parse.
            String id = SqlNumber(row["id"].ToString());

            string cmdText = "delete from tc_posdiscount where id=" + id + " ";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText);

            return result >= 0;
        }

        public bool DeleteAll()
        {
            // Clears every discount rule, with no filter.
            string cmdText = "delete from tc_posdiscount";
            int result = OleDbHelp.ExecuteNonQuery(CommandType.Text, cmdText);
            return result >= 0;
        }

        public bool UpdateRow(DataRow row)
        {
            // abolished is not in the set list, so an update keeps its stored value. [id] comes
            // last, and the column names passed below follow the ? marks, which are bound by
            // position.
            string cmdText = "update tc_posdiscount set ConditionDes=?,[Creater]=?,[Createtime]=?,[Datebegin]=?,[Dateend]=?,[Describe]=?,[Execontent]=?,[Exestyle]=?,[Message]=?,[name]=?,Novipdiscount=?,Skucondition=?,Store=?,[Type]=?,Vipcondition=? where [id]=?";
            // Any result of zero or more counts as success, including an id that matches no row.
            return ExecuteRowCommand(cmdText, row, "ConditionDes", "Creater", "Createtime", "Datebegin", "Dateend", "Describe", "Execontent", "Exestyle", "Message", "name", "Novipdiscount", "Skucondition", "Store", "Type", "Vipcondition", "id") >= 0;
        }

        public Boolean InsertDataByDataSet(DataSet data)
        {
            // OLE DB binds parameters by position, so _parms must stay in the order of the values
            // list whatever the @ names say.
            PrepareInsert();
            myDbDataAdapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.InsertCommand.CommandText = "insert into tc_posdiscount(abolished,id,ConditionDes,Creater,Createtime,Datebegin,Dateend,Describe,Execontent,Exestyle,Message,name,Novipdiscount,Skucondition,Store,Type,Vipcondition) "
                                                        + " values(@abolished,@id,@ConditionDes,@Creater,@Createtime,@Datebegin,@Dateend,@Describ,@Execontent,@Exestyle,@Message,@name,@Novipdiscount,@Skucondition,@Store,@Type,@Vipcondition) ";
            for (int i = 0; i < _parms.Length; i++)
            {
                myDbDataAdapter.InsertCommand.Parameters.Add(_parms[i]);
            }
            try
            {
                // Runs the insert for each row in the Added state of table tc_posdiscount.
                myDbDataAdapter.Update(data, "tc_posdiscount");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into false.
                ClientLogManager.WriteError(ex);
                return false;
            }
        }

        public Boolean DeleteDataByDataSet(DataSet data)
        {
            PrepareDelete();
            myDbDataAdapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            myDbDataAdapter.DeleteCommand.CommandText = "delete from tc_posdiscount where id=@id";
            // _parms[1] is @id with source column id, so each deleted row is matched on its
            // original id.
            myDbDataAdapter.DeleteCommand.Parameters.Add(_parms[1]);
            try
            {
                // As with the insert, the delete runs for each row in the Deleted state, and any
                // failure is logged and reported as false.
                myDbDataAdapter.Update(data, "tc_posdiscount");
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
            // The order is abolished, id, then the remaining columns as listed in the insert of
            // InsertDataByDataSet. Index 1 must stay @id for DeleteDataByDataSet. Each parameter
            // reads from the DataRow column of the same name.
            OleDbParameter[] parms = {    
                                            //@abolished
                                             new OleDbParameter("@abolished", OleDbType.TinyInt, 1, "abolished"),
                                            //@id
                                            new OleDbParameter("@id", OleDbType.Numeric, 20, "id"),
                                            //@ConditionDes
                                             new OleDbParameter("@ConditionDes", OleDbType.VarChar, 255, "ConditionDes"),
                                            //@Creater
                                             new OleDbParameter("@Creater", OleDbType.VarChar, 20, "Creater"),
                                            //@Createtime
                                             new OleDbParameter("@Createtime", OleDbType.DBDate, 20, "Createtime"),
                                            //@Datebegin
                                             new OleDbParameter("@Datebegin", OleDbType.VarChar, 10, "Datebegin"),
                                            //@Dateend
                                             new OleDbParameter("@Dateend", OleDbType.VarChar, 10, "Dateend"),
                                            //@Describe
                                             new OleDbParameter("@Describe", OleDbType.VarChar, 255, "Describe"),
                                            //@Execontent
                                             new OleDbParameter("@Execontent", OleDbType.VarChar, 255, "Execontent"),
                                            //@Exestyle
                                             new OleDbParameter("@Exestyle", OleDbType.TinyInt, 1, "Exestyle"),
                                            //@Message
                                             new OleDbParameter("@Message", OleDbType.VarChar, 255, "Message"),
                                            //@name
                                             new OleDbParameter("@name", OleDbType.VarChar, 255, "name"),
                                            //@Novipdiscount
                                             new OleDbParameter("@Novipdiscount", OleDbType.Numeric, 20, "Novipdiscount"),
                                            //@Skucondition
                                             new OleDbParameter("@Skucondition", OleDbType.VarChar, 255, "Skucondition"),
                                            //@Store
                                             new OleDbParameter("@Store", OleDbType.VarChar, 20, "Store"),
                                            //@Type
                                             new OleDbParameter("@Type", OleDbType.TinyInt, 20, "Type"),
                                            //@Vipcondition
                                             new OleDbParameter("@Vipcondition", OleDbType.VarChar, 255, "Vipcondition")};
           
            return parms;
        }

    }
}
