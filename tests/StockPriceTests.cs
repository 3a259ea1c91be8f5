/*
 * Tests the stock and style-price access classes, which run raw SQL on their own stores:
 * TaccStockDA on the stock database and _OdbcPriceBase on the style price file read as
 * BStylefprice. Each test inserts rows, then checks existence, update and delete by reading fresh
 * results. Explicit transactions must discard or keep what was written between BeginTransaction
 * and RollbackTransaction or CommitTransaction.
 */
using System;
using System.Data;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;
using Xunit;

namespace pos.ClientDataAccess.Tests
{
    public class StockPriceTests : DbTest
    {
        [Fact]
        public void TaccStock_KeepsStockOnTheStockDatabase()
        {
            TaccStockDA da = new TaccStockDA();
            TaccStockData data = da.Select("select * from TaccStock", "TaccStock");
            NewRow(data, "TaccStock", "Sku", "ST1RDM", "Qty", 5, "RetailQty", 0, "Store", "S01");
            Assert.True(da.ParameterInsert(data));
            Assert.Equal(5L, Rows(new TaccStockDA().GetQty("S01", "ST1RDM"), "TaccStock")[0]["Qty"]);
            Assert.True(da.Exist("TaccStock", "Sku", "ST1RDM"));
            Assert.False(da.Exist("TaccStock", "Sku", "NOPE"));
            Assert.True(da.Update("update TaccStock set Qty = 3 where Sku = 'ST1RDM'"));
            Assert.True(da.Insert("insert into TaccStock(Store,Sku,Qty) values('S02','ST1RDM',1)"));
            Assert.Equal(3L, Rows(new TaccStockDA().GetQty("S01", "ST1RDM"), "TaccStock")[0]["Qty"]);
            Assert.True(da.Delete("delete from TaccStock where Store = 'S02'"));
            Assert.Empty(Rows(new TaccStockDA().GetQty("S02", "ST1RDM"), "TaccStock"));
            // GetDate returns the database time as text; it must parse as a date within five
            // minutes of the local clock.
            Assert.True(Math.Abs((DateTime.Parse(da.GetDate()) - DateTime.Now).TotalMinutes) < 5);
        }

        [Fact]
        public void OleDbStockDABase_RollsBackWhatItsTransactionWrote()
        {
            TaccStockDA da = new TaccStockDA();
            // This row is written outside any transaction, so the rollback below must not remove
            // it.
            Assert.True(da.Insert("insert into TaccStock(Store,Sku,Qty) values('S02','ST1RDM',1)"));
            Assert.True(da.BeginTransaction());
            Assert.True(da.Insert("insert into TaccStock(Store,Sku,Qty) values('S01','ST1RDM',1)"));
            Assert.True(da.Exist("TaccStock", "Store", "S01"));
            da.RollbackTransaction();
            Assert.False(da.Exist("TaccStock", "Store", "S01"));

            TaccStockDA committed = new TaccStockDA();
            Assert.True(committed.BeginTransaction());
            Assert.True(committed.Insert("insert into TaccStock(Store,Sku,Qty) values('S01','ST1RDM',1)"));
            committed.CommitTransaction();
            // A new instance reads the committed row, which shows the commit reached the database.
            Assert.True(new TaccStockDA().Exist("TaccStock", "Store", "S01"));
        }

        [Fact]
        public void OdbcPriceBase_KeepsTheStylePriceFile()
        {
            _OdbcPriceBase price = new _OdbcPriceBase();
            tc_stylepriceData data = new tc_stylepriceDA().GetDataAll();
            NewRow(data, "tc_styleprice", "store", "S01", "style", "AB100", "fprice", 59.0);
            Assert.True(price.ParameterInsert(data));
            data.Tables["tc_styleprice"].Rows[0]["fprice"] = 39.0;
            // The second insert uses the same store and style with price 39, and the first row
            // read back must show 39. Reads use the name tc_styleprice, but the column is Fprice.
            Assert.True(new _OdbcPriceBase().ParameterInsert(data));
            Assert.Equal(39.0, Rows(price.Select("select * from BStylefprice", "tc_styleprice"), "tc_styleprice")[0]["Fprice"]);
            Assert.True(price.Exist("AB100"));
            Assert.False(price.Exist("ZZ"));
            Assert.True(price.Update("update BStylefprice set Fprice = 49 where Style = 'AB100'"));
            Assert.Equal(49.0, Rows(price.Select("select * from BStylefprice", "tc_styleprice"), "tc_styleprice")[0]["Fprice"]);
            // With no where clause the delete empties the file, so AB100 no longer exists before
            // the transaction test starts.
            Assert.True(price.Delete("delete from BStylefprice"));
            Assert.False(price.Exist("AB100"));
            Assert.True(price.BeginTransaction());
            Assert.True(price.Insert("insert into BStylefprice(store,Style,Fprice) values('S01','CD200',10)"));
            Assert.True(price.Exist("CD200"));
            price.RollbackTransaction();
            Assert.False(price.Exist("CD200"));
        }
    }
}
