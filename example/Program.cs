// The library's example: what a till does through the DA classes, on databases made afresh from
// the shipped schema, printing each result.
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using pos.ClientConfig;
using pos.ClientDataAccess;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;

class Program
{
    static void Main()
    {
        // The four databases are rebuilt from their schema files before any DA call, so each run
        // starts from empty tables.
        CreateDatabase(XmlAppConfig.OleDbConString, "main.sql");
        CreateDatabase(XmlAppConfig.OleDbRetailConString, "retail.sql");
        CreateDatabase(XmlAppConfig.OleDbStockConString, "stock.sql");
        CreateDatabase(XmlAppConfig.OleDbPriceConString, "price.sql");

        // NewRow takes its columns from a DataSet the DA has just filled and adds the row to it,
        // so InsertRow receives the row in the Added state.
        DataRow store = NewRow(new tc_storeDA().GetDataAll(), tc_storeData.TableName);
        store["store"] = "S01";
        store["st_name"] = "Harbour Road";
        Console.WriteLine("store S01 added: " + new tc_storeDA().InsertRow(store));

        DataRow style = NewRow(new tc_styleDA().GetDataAll(), "tc_style");
        style["style"] = "ST100";
        style["style_name"] = "Linen shirt";
        style["price"] = 149.0;
        style["unit"] = "pcs";
        Console.WriteLine("style ST100 added: " + new tc_styleDA().InsertRow(style));

        Console.WriteLine("colour RD added: " + OleDbHelp.ExecuteNonQuery("insert into TDefClr(Clr,ClrName) values('RD','Red')", false));
        Console.WriteLine("size M added: " + OleDbHelp.ExecuteNonQuery("insert into TDefSize([Size],SizeName) values('M','Medium')", false));

        DataRow sku = NewRow(new tc_skuDA().GetDataAll(), tc_skuData.TableName);
        sku["sku"] = "ST100RDM";
        sku["style"] = "ST100";
        sku["clr"] = "RD";
        sku["size"] = "M";
        Console.WriteLine("SKU ST100RDM added: " + new tc_skuDA().InsertRow(sku));

        DataRow payway = NewRow(new tc_paywayDA().GetDataFull(), "tc_payway");
        payway["payway"] = "01";
        payway["describ"] = "Cash";
        Console.WriteLine("payment method 01 added: " + new tc_paywayDA().InsertRow(payway));

        DataRow user = NewRow(new sys_userDA().GetDataAll(), "sys_user");
        user["user_id"] = "U01";
        user["user_name"] = "Ana";
        user["password"] = "1234";
        Console.WriteLine("user U01 added: " + new sys_userDA().InsertRow(user));

        // The key is given in lower case although the row was stored as ST100RDM, so it is found
        // only where the look-up ignores case.
        DataRow found = new tc_skuDA().GetDataBySku("st100rdm").Tables[tc_skuData.TableName].Rows[0];
        Console.WriteLine("SKU look-up: " + found["sku"] + " " + found["style_name"] + ", " + found["ClrName"] + ", " + found["SizeName"]);

        DataSet main = new td_saledDA().GetDataByRefNo("");
        DataRow bill = NewRow(main, "td_saled");
        bill["ref_no"] = "S0100001";
        bill["op_date"] = DateTime.Now;
        bill["post_date"] = DateTime.Today;
        bill["store"] = "S01";
        bill["opr"] = "U01";
        bill["state"] = 1;
        bill["t_qty"] = 2;
        // The totals follow the two lines added below: qty 1 + 1 = 2, and 149.0 + 119.2 = 268.2,
        // which the one cash payment also covers.
        bill["t_amount"] = 268.2;
        bill["payamount"] = 268.2;
        DataSet lines = new td_saled_dtDA().GetRetailAddStyleNameData("");
        AddLine(lines, 1, 1, 149.0, 149.0);
        AddLine(lines, 2, 1, 149.0, 119.2);
        DataSet payments = new td_saled_dt1DA().GetPayWay("");
        DataRow pay = NewRow(payments, "td_saled_dt1");
        pay["ref_no"] = "S0100001";
        pay["line"] = 1;
        pay["payway"] = "01";
        pay["paynum"] = 268.2;
        Console.WriteLine("bill S0100001 saved: " + new td_saledBillDA().SaveBillData(main, lines, payments));

        foreach (DataRow sale in new td_saledDA().GetDaySale(DateTime.Today.ToShortDateString(), "S01").Tables["td_saled"].Rows)
            Console.WriteLine("day's sale: " + sale["ref_no"] + " qty " + sale["t_qty"] + " amount " + sale["t_amount"]);

        // ToShortDateString above depends on the current culture, but this form is fixed, and it
        // is the yyyy-MM-dd shape the OleDb layer stores dates in.
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        foreach (DataRow total in new td_saled_dt1DA().GetPayWayAmount(today, today, "S01").Tables["td_saled_dt1"].Rows)
            Console.WriteLine("payment report: " + total["payway"] + " " + total["describ"] + " " + total["paynum"]);

        // Because of if not exists, an existing till_log keeps its rows, so the count printed
        // below also includes rows from earlier runs.
        OdbcHelp.ExecuteNonQuery("create table if not exists till_log (ref_no text, amount real)", false);
        Console.WriteLine("ODBC rows inserted: " + OdbcHelp.ExecuteNonQuery("insert into till_log values ('S0100001', 268.2)", false));
        Console.WriteLine("ODBC till_log rows: " + OdbcHelp.ExecuteScalar("select count(*) from till_log"));
    }

    static void AddLine(DataSet lines, int line, int qty, double price, double amount)
    {
        DataRow row = NewRow(lines, "td_saled_dt");
        row["ref_no"] = "S0100001";
        row["line"] = line;
        row["sku"] = "ST100RDM";
        row["style"] = "ST100";
        row["clr"] = "RD";
        row["size"] = "M";
        row["qty"] = qty;
        row["price"] = price;
        // fprice is amount per unit: the second line gives 119.2 / 1 = 119.2 against a price of
        // 149.0. A qty of 0 would give Infinity, since amount is a double.
        row["fprice"] = amount / qty;
        row["amount"] = amount;
        row["sales"] = "U01";
    }

    static DataRow NewRow(DataSet data, string table)
    {
        // Tables[table] gives null for a name the DataSet does not hold, so this line then throws
        // NullReferenceException.
        DataRow row = data.Tables[table].NewRow();
        data.Tables[table].Rows.Add(row);
        return row;
    }

    static void CreateDatabase(string connectionString, string schemaFile)
    {
        using (OleDbConnection con = new OleDbConnection(connectionString))
        {
            // File.Delete does nothing when the file is absent, and Open then makes a new empty
            // file, so the database holds only what the schema creates.
            File.Delete(con.DataSource);
            con.Open();
            // The schema is split on every ';', so no statement may hold a ';' of its own, such as
            // one inside quoted text. Blank pieces are skipped.
            foreach (string ddl in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", schemaFile)).Split(';'))
                if (ddl.Trim().Length > 0) new OleDbCommand(ddl, con).ExecuteNonQuery();
        }
    }
}
