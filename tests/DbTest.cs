using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pos.ClientDataAccess.Tests
{
    /// <summary>
    /// Each test starts on the four databases made afresh from the shipped schema, with the shipped
    /// settings. The static helpers share connections, so the tests run one at a time.
    /// </summary>
    public abstract class DbTest
    {
        protected static readonly string LogFile = Path.Combine(AppContext.BaseDirectory, "pos.ClientLog.txt");

        protected DbTest()
        {
            OleDbHelp.DeConStructor();
            OleDbRetailHelp.DeConStructor();
            CreateDatabase(XmlAppConfig.OleDbConString, "main.sql");
            CreateDatabase(XmlAppConfig.OleDbRetailConString, "retail.sql");
            CreateDatabase(XmlAppConfig.OleDbStockConString, "stock.sql");
            CreateDatabase(XmlAppConfig.OleDbPriceConString, "price.sql");
        }

        private static void CreateDatabase(string connectionString, string schemaFile)
        {
            using (OleDbConnection con = new OleDbConnection(connectionString))
            {
                File.Delete(con.DataSource);
                con.Open();
                foreach (string ddl in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", schemaFile)).Split(';'))
                    if (ddl.Trim().Length > 0) new OleDbCommand(ddl, con).ExecuteNonQuery();
            }
        }

        /// <summary>Adds a row to the table of a data set that a DA class returned, with the given column values.</summary>
        protected static DataRow NewRow(DataSet data, string table, params object[] columnsAndValues)
        {
            DataRow row = data.Tables[table].NewRow();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
                row[(string)columnsAndValues[i]] = columnsAndValues[i + 1];
            data.Tables[table].Rows.Add(row);
            return row;
        }

        protected static DataRowCollection Rows(DataSet data, string table)
        {
            return data.Tables[table].Rows;
        }

        protected static void MainSql(string sql)
        {
            Assert.Equal(1, OleDbHelp.ExecuteNonQuery(sql, false));
        }

        protected static string LogText()
        {
            return File.Exists(LogFile) ? File.ReadAllText(LogFile) : string.Empty;
        }
    }
}
