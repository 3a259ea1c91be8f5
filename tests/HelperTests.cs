/*
 * Exercises the shared data-access helpers against the test databases: the static OLE DB helpers
 * for the main and retail files, the static ODBC helper on a DSN, the ODBC data-access base class
 * through a small subclass, and ConnectionFactory. Each helper is driven through plain statements,
 * readers, scalars and a begin, then commit or rollback, sequence, and later counts show which
 * rows survived. Failing statements are checked for their -1 or null results and for the text
 * LogText reads from the log. MainSql, NewRow, Rows and LogText are inherited through DbTest.
 */
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using pos.ClientDataAccess.DABase;
using Xunit;

namespace pos.ClientDataAccess.Tests
{
    public class HelperTests : DbTest
    {
        [Fact]
        public void OleDbHelp_RunsStatementsReadersScalarsAndTransactions()
        {
            // The name contains an apostrophe, so it goes through EscapeText before being spliced
            // into the quoted literal, and the scalar read on the next line must return it exactly
            // as written. The trailing flag is false here; the calls below pass true only between
            // BeginTransaction and its commit or rollback.
            Assert.Equal(1, OleDbHelp.ExecuteNonQuery("insert into TDefClr(Clr,ClrName) values('RD','" + OleDbHelp.EscapeText("Rock'n red") + "')", false));
            Assert.Equal("Rock'n red", OleDbHelp.ExecuteScalar("select ClrName from TDefClr where Clr='RD'"));
            // RD is the only row at this point, so the first Read must land on it; the reader is
            // closed before the transaction steps begin.
            OleDbDataReader reader = OleDbHelp.ExecuteReader("select Clr from TDefClr");
            Assert.True(reader.Read());
            Assert.Equal("RD", reader[0]);
            reader.Close();

            Assert.True(OleDbHelp.BeginTransaction());
            OleDbHelp.ExecuteNonQuery(CommandType.Text, "insert into TDefClr(Clr,ClrName) values('BL','Blue')", true);
            Assert.True(OleDbHelp.CommitTransaction());
            // BL has been committed; GR is now inserted inside a second transaction, which is then
            // rolled back.
            Assert.True(OleDbHelp.BeginTransaction());
            OleDbHelp.ExecuteNonQuery(CommandType.Text, "insert into TDefClr(Clr,ClrName) values('GR','Green')", true);
            // RollbackTransaction is expected to return false here, right after a successful
            // begin; the count that follows is what shows the rollback took effect.
            Assert.False(OleDbHelp.RollbackTransaction());
            // Two rows remain, RD and BL, so GR was discarded; count(*) comes back as a long.
            Assert.Equal(2L, OleDbHelp.ExecuteScalar("select count(*) from TDefClr"));
            Assert.True(OleDbHelp.BeginTransaction());
            // The overload without a CommandType also takes the transaction flag and reports one
            // row affected.
            Assert.Equal(1, OleDbHelp.ExecuteNonQuery("insert into TDefClr(Clr,ClrName) values('YL','Yellow')", true));
            // The count already includes YL before the commit, so a scalar read inside the open
            // transaction sees the uncommitted insert: RD, BL and YL make 3.
            Assert.Equal(3L, OleDbHelp.ExecuteScalar("select count(*) from TDefClr"));
            Assert.True(OleDbHelp.CommitTransaction());
        }

        [Fact]
        public void OleDbHelp_ReportsAFailedStatementAsMinusOneOrNullAndLogsIt()
        {
            // The log length is taken first so the assertion below searches only the text written
            // by these failing calls.
            int logged = LogText().Length;
            // A statement against a missing table does not throw: ExecuteNonQuery answers -1, and
            // the reader and scalar calls answer null.
            Assert.Equal(-1, OleDbHelp.ExecuteNonQuery("insert into no_such_table values(1)", false));
            Assert.Null(OleDbHelp.ExecuteReader("select * from no_such_table"));
            Assert.Null(OleDbHelp.ExecuteScalar("select * from no_such_table"));
            Assert.Contains("no_such_table", LogText().Substring(logged));
            // A count of 0 shows that the failed insert left no row and that TDefClr starts this
            // test empty.
            Assert.Equal(0L, OleDbHelp.ExecuteScalar("select count(*) from TDefClr"));
        }

        [Fact]
        public void OleDbRetailHelp_RunsStatementsReadersScalarsAndTransactionsOnTheRetailFile()
        {
            // The retail helper writes to its own file: the row is readable through
            // OleDbRetailHelp, while the same table read through OleDbHelp on the next lines stays
            // empty.
            Assert.Equal(1, OleDbRetailHelp.ExecuteNonQuery("insert into sys_parm(pid,pvalue) values('2000','R0100009')", false));
            Assert.Equal("R0100009", OleDbRetailHelp.ExecuteScalar("select pvalue from sys_parm where pid='2000'"));
            Assert.Equal(0L, OleDbHelp.ExecuteScalar("select count(*) from sys_parm"));
            OleDbDataReader reader = OleDbRetailHelp.ExecuteReader("select pid from sys_parm");
            // HasRows is checked instead of Read, since only the presence of the retail row
            // matters here.
            Assert.True(reader.HasRows);
            reader.Close();

            Assert.True(OleDbRetailHelp.BeginTransaction());
            OleDbRetailHelp.ExecuteNonQuery(CommandType.Text, "update sys_parm set pvalue='R0100010'", true);
            // The update is rolled back, so the single sys_parm row is still there when the delete
            // below reports 1 row affected.
            Assert.False(OleDbRetailHelp.RollbackTransaction());
            Assert.True(OleDbRetailHelp.BeginTransaction());
            Assert.Equal(1, OleDbRetailHelp.ExecuteNonQuery("delete from sys_parm", true));
            // Inside the open transaction the delete is already visible, and after the commit the
            // table stays empty.
            Assert.Equal(0L, OleDbRetailHelp.ExecuteScalar("select count(*) from sys_parm"));
            Assert.True(OleDbRetailHelp.CommitTransaction());
            Assert.Equal(0L, OleDbRetailHelp.ExecuteScalar("select count(*) from sys_parm"));
        }

        /// <summary>
        /// Drops and recreates till_log on the DSN so every ODBC test starts from an empty table.
        /// The drop's result is not checked because there may be nothing to drop, while create
        /// table is expected to report 0 rows affected.
        /// </summary>
        private static void ResetTillLog()
        {
            OdbcHelp.ExecuteNonQuery("drop table if exists till_log", false);
            Assert.Equal(0, OdbcHelp.ExecuteNonQuery("create table till_log (ref_no text, amount real)", false));
        }

        [Fact]
        public void OdbcHelp_RunsStatementsReadersScalarsAndTransactionsOnTheDsn()
        {
            ResetTillLog();
            Assert.Equal(1, OdbcHelp.ExecuteNonQuery("insert into till_log values ('A1', 10.5)", false));
            // The scalar goes through Convert.ToInt64 so the comparison does not depend on the
            // integer type the driver returns for count(*).
            Assert.Equal(1L, System.Convert.ToInt64(OdbcHelp.ExecuteScalar("select count(*) from till_log")));
            OdbcDataReader reader = OdbcHelp.ExecuteReader("select ref_no, amount from till_log");
            Assert.True(reader.Read());
            Assert.Equal("A1", reader.GetString(0));
            // amount is declared real, and 10.5 is read back unchanged through GetDouble.
            Assert.Equal(10.5, reader.GetDouble(1));
            reader.Close();

            Assert.True(OdbcHelp.BeginTransaction());
            Assert.Equal(1, OdbcHelp.ExecuteNonQuery("insert into till_log values ('A2', 1)", true));
            // As with OLE DB, a scalar read inside the transaction already counts the uncommitted
            // A2 row: A1 plus A2 is 2.
            Assert.Equal(2L, System.Convert.ToInt64(OdbcHelp.ExecuteScalar("select count(*) from till_log")));
            Assert.True(OdbcHelp.CommitTransaction());
            // After the commit, the row whose amount is 1 is A2.
            Assert.Equal("A2", OdbcHelp.ExecuteScalar("select ref_no from till_log where amount = 1"));
        }

        [Fact]
        public void OdbcHelp_ARolledBackTransactionLeavesNoRow()
        {
            ResetTillLog();
            Assert.True(OdbcHelp.BeginTransaction());
            // B1 exists only inside the transaction; the rollback, again answered with false, must
            // leave the freshly reset table at 0 rows.
            OdbcHelp.ExecuteNonQuery(CommandType.Text, "insert into till_log values ('B1', 2)", true);
            Assert.False(OdbcHelp.RollbackTransaction());
            Assert.Equal(0L, System.Convert.ToInt64(OdbcHelp.ExecuteScalar("select count(*) from till_log")));
        }

        /// <summary>A caller's subclass of the abstract ODBC base, as the library expects.</summary>
        private class TillLogDA : _OdbcDABase
        {
            /// <summary>
            /// Passes true to the _OdbcDABase constructor; every TillLogDA in these tests is built
            /// this way.
            /// </summary>
            public TillLogDA() : base(true) { }

            public DataSet GetAll()
            {
                // Fills a new DataSet with a till_log table ordered by ref_no, so row 0 holds the
                // smallest reference.
                return FillDataSet(new DataSet(), "select ref_no, amount from till_log order by ref_no", "till_log");
            }

            /// <summary>
            /// Saves a DataSet's pending changes through the base's adapter. Only insert and delete
            /// commands are prepared here, and the test's DataSet carries only one added and one
            /// deleted row.
            /// </summary>
            public void Save(DataSet data)
            {
                // PrepareInsert runs before the command text is set, because the next line writes
                // to myDbDataAdapter.InsertCommand and relies on it being in place.
                PrepareInsert();
                myDbDataAdapter.InsertCommand.CommandText = "insert into till_log (ref_no, amount) values (?, ?)";
                // ODBC binds parameters by position, not by name, so the order of this array must
                // match the two ? marks: ref_no first, amount second.
                AddParameters(myDbDataAdapter.InsertCommand, new[] { MakeParameter("@ref_no", OdbcType.VarChar, 20, "ref_no"), MakeParameter("@amount", OdbcType.Double, 8, "amount") });
                PrepareDelete();
                // Rows are deleted by ref_no alone, bound to the single ? mark.
                myDbDataAdapter.DeleteCommand.CommandText = "delete from till_log where ref_no = ?";
                AddParameters(myDbDataAdapter.DeleteCommand, new[] { MakeParameter("@ref_no", OdbcType.VarChar, 20, "ref_no") });
                // DbDataAdapter.Update sends each deleted row through DeleteCommand and each added
                // row through InsertCommand for the till_log table.
                myDbDataAdapter.Update(data, "till_log");
            }
        }

        [Fact]
        public void OdbcDABase_FillsWithAndWithoutParametersAndSavesThroughPreparedCommands()
        {
            ResetTillLog();
            // C1 is written directly, so GetAll loads it as an unchanged row at index 0.
            OdbcHelp.ExecuteNonQuery("insert into till_log values ('C1', 5)", false);
            TillLogDA da = new TillLogDA();
            DataSet data = da.GetAll();
            // Marking C1 deleted and adding C2 gives Save one delete and one insert to send.
            data.Tables["till_log"].Rows[0].Delete();
            NewRow(data, "till_log", "ref_no", "C2", "amount", 7.5);
            da.Save(data);

            // A fresh object reads C2 back through the parameterised FillDataSet overload, which
            // binds the OdbcParameter to the ? mark.
            DataSet saved = new TillLogDA().FillDataSet(new DataSet(), "select amount from till_log where ref_no = ?",
                new IDbDataParameter[] { new OdbcParameter("@ref_no", "C2") }, "till_log");
            Assert.Equal(7.5, System.Convert.ToDouble(Rows(saved, "till_log")[0]["amount"]));
            // Only one row remains, so the delete of C1 was sent as well as the insert of C2.
            Assert.Single(Rows(new TillLogDA().GetAll(), "till_log"));
        }

        /// <summary>Fills twice on one object, the second time in a transaction, and returns the second answer.</summary>
        private static object SecondFill(dynamic da, string sql, IDbDataParameter first, IDbDataParameter second, string table)
        {
            // da is dynamic, so one helper can drive both the OLE DB and the ODBC base classes,
            // with the FillDataSet overload picked at run time. The using block disposes the
            // object once the three fills are done.
            using (da)
            {
                da.FillDataSet(new DataSet(), sql, new[] { first }, table);
                // The second fill uses the other parameter and passes CommandType.Text and true.
                // Its result must reflect this second parameter, not the first.
                DataSet data = da.FillDataSet(new DataSet(), sql, new[] { second }, table, CommandType.Text, true);
                // A third fill with the same arguments on the same object is expected to return
                // null rather than a DataSet.
                Assert.Null(da.FillDataSet(new DataSet(), sql, new[] { second }, table, CommandType.Text, true));
                // The first cell of the second fill's first row is returned for the caller to
                // compare.
                return Rows(data, table)[0][0];
            }
        }

        [Fact]
        public void BaseFills_ASecondParameterisedFillAnswersItsOwnQuestion_AlsoInATransaction()
        {
            // The two sys_parm rows have different pvalues, so a fill that reused the first pid
            // would give A instead of B.
            MainSql("insert into sys_parm(pid,pvalue) values('1001','A')");
            MainSql("insert into sys_parm(pid,pvalue) values('1002','B')");
            Assert.Equal("B", SecondFill(new sys_parmDA(), "select pvalue from sys_parm where pid = ?", new OleDbParameter("@pid", "1001"), new OleDbParameter("@pid", "1002"), "sys_parm"));

            // td_saled rows are written through the retail helper, and td_saledDA is expected to
            // read them from there: the second fill must give a quantity of 2 for S0100002.
            OleDbRetailHelp.ExecuteNonQuery("insert into td_saled(ref_no,t_qty) values('S0100001',1)", false);
            OleDbRetailHelp.ExecuteNonQuery("insert into td_saled(ref_no,t_qty) values('S0100002',2)", false);
            Assert.Equal(2L, SecondFill(new td_saledDA(), "select t_qty from td_saled where ref_no = ?", new OleDbParameter("@ref_no", "S0100001"), new OleDbParameter("@ref_no", "S0100002"), "td_saled"));

            ResetTillLog();
            // The same check over ODBC: asking for C2 after C1 must give 7.5, not 5.
            OdbcHelp.ExecuteNonQuery("insert into till_log values ('C1', 5)", false);
            OdbcHelp.ExecuteNonQuery("insert into till_log values ('C2', 7.5)", false);
            Assert.Equal(7.5, System.Convert.ToDouble(SecondFill(new TillLogDA(), "select amount from till_log where ref_no = ?", new OdbcParameter("@ref_no", "C1"), new OdbcParameter("@ref_no", "C2"), "till_log")));
        }

        [Fact]
        public void ConnectionFactory_BuildsWorkingOleDbObjects()
        {
            // The connection is built from the configured OLE DB string and opened by hand, since
            // the transaction and command below use it directly.
            IDbConnection con = ConnectionFactory.GetMyConnection(pos.ClientConfig.XmlAppConfig.OleDbConString);
            con.Open();
            IDbTransaction trans = ConnectionFactory.GetMyTransaction(con);
            IDbCommand cmd = ConnectionFactory.GetMyCommand("insert into TDefSize([Size],SizeName) values(?,?)", con);
            cmd.Transaction = trans;
            // The short overload gives a parameter with no value yet; its value L is set once both
            // parameters are added.
            cmd.Parameters.Add(ConnectionFactory.GetMyDataParameter("@size", OleDbType.VarChar, 20, "Size"));
            // The long overload also takes ParameterDirection.Input, DataRowVersion.Current, the
            // source column SizeName and the value Large in the same call.
            cmd.Parameters.Add(ConnectionFactory.GetMyDataParameter("@name", OleDbType.VarChar, 50, ParameterDirection.Input, true, 0, 0, "SizeName", DataRowVersion.Current, "Large"));
            ((IDbDataParameter)cmd.Parameters[0]).Value = "L";
            // Both ? marks are filled by position, so one row, L with Large, is inserted inside
            // the transaction, which is then committed.
            Assert.Equal(1, cmd.ExecuteNonQuery());
            trans.Commit();

            DataSet data = new DataSet();
            ((System.Data.Common.DbDataAdapter)ConnectionFactory.GetMyDataAdapter("select * from TDefSize", con)).Fill(data);
            // The connection is closed only after Fill has read the committed row.
            con.Close();
            Assert.Equal("Large", data.Tables[0].Rows[0]["SizeName"]);
            // This connection is never opened here. DbDataAdapter.Fill opens a closed connection
            // for the length of the fill and closes it again, so the count query still runs.
            IDbCommand select = ConnectionFactory.GetMyCommand("select count(*) from TDefSize", ConnectionFactory.GetMyConnection(pos.ClientConfig.XmlAppConfig.OleDbConString));
            DataSet counted = new DataSet();
            ((System.Data.Common.DbDataAdapter)ConnectionFactory.GetMyDataAdapter(select)).Fill(counted);
            // One size row exists, and count(*) comes back as a long.
            Assert.Equal(1L, counted.Tables[0].Rows[0][0]);
        }
    }
}
