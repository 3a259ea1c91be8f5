/*
 * Saves or deletes one whole sales receipt as a single unit of work: the header (td_saled), item
 * lines (td_saled_dt), payment lines (td_saled_dt1) and, in the four-table overloads,
 * td_saled_dt1ys. Each method opens a transaction through OleDbRetailHelp. It then calls the
 * per-table data access classes with hasTrans true so that every statement joins that transaction.
 * It commits at the end. Any exception rolls everything back, is logged through ClientLogManager,
 * and makes the method return false.
 */
using System;
using System.Data;
using pos.ClientDataModel;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;

namespace pos.ClientDataAccess
{
	public class td_saledBillDA : _OleDbRetailDABase
	{
		#region Constructor
		public td_saledBillDA() : base(true) { }

		public td_saledBillDA(bool isFill) : base(isFill) { }
		#endregion

		#region Methods

		/// <summary>
		/// 保存小票数据
		/// </summary>
		/// <param name="mainData"></param>
		/// <param name="skuData"></param>
		/// <param name="payData"></param>
		/// <returns></returns>
		public bool SaveBillData(DataSet mainData, DataSet skuData, DataSet payData)
		{
			#region Check Params
			// A null DataSet returns false before any transaction is opened, so nothing is
			// written. A DataSet missing the named table throws when Rows is read; the catch below
			// handles that with a rollback.
			if (mainData == null || skuData == null || payData == null) return false;
			#endregion

			// The transaction must be open before the inserts run, because they pass hasTrans
			// true.
			OleDbRetailHelp.BeginTransaction();
			try
			{
				td_saledDA mainDA = new td_saledDA(false);
				td_saled_dtDA skuDA = new td_saled_dtDA(false);
				td_saled_dt1DA payDA = new td_saled_dt1DA(false);

				// Rows marked Deleted are skipped, since reading their field values would throw.
				foreach (DataRow row in mainData.Tables["td_saled"].Rows)
					if (row.RowState != DataRowState.Deleted) mainDA.InsertRow(row, true);
				foreach (DataRow row in skuData.Tables["td_saled_dt"].Rows)
					if (row.RowState != DataRowState.Deleted) skuDA.InsertRow(row, true);
				foreach (DataRow row in payData.Tables["td_saled_dt1"].Rows)
					if (row.RowState != DataRowState.Deleted) payDA.InsertRow(row, true);

				// The commit comes only after all three tables are inserted, so a failure on a
				// payment line also undoes the header and item lines.
				OleDbRetailHelp.CommitTransaction();
				return true;
			}
			catch (Exception e)
			{
				OleDbRetailHelp.RollbackTransaction();
				ClientLogManager.WriteError(e);
				return false;
			}
		}

		/// <summary>
		/// Same flow as the three-table overload, with a fourth table, td_saled_dt1ys; all four
		/// DataSets must be non-null.
		/// </summary>
		public bool SaveBillData(DataSet mainData, DataSet skuData, DataSet payData, DataSet payYsData)
		{
			#region Check Params
			if (mainData == null || skuData == null || payData == null || payYsData == null)
				return false;
			#endregion

			OleDbRetailHelp.BeginTransaction();
			try
			{
				td_saledDA mainDA = new td_saledDA(false);
				td_saled_dtDA skuDA = new td_saled_dtDA(false);
				td_saled_dt1DA payDA = new td_saled_dt1DA(false);
				td_saled_dt1ysDA payysDA = new td_saled_dt1ysDA(false);

				foreach (DataRow row in mainData.Tables["td_saled"].Rows)
					if (row.RowState != DataRowState.Deleted) mainDA.InsertRow(row, true);
				foreach (DataRow row in skuData.Tables["td_saled_dt"].Rows)
					if (row.RowState != DataRowState.Deleted) skuDA.InsertRow(row, true);
				foreach (DataRow row in payData.Tables["td_saled_dt1"].Rows)
					if (row.RowState != DataRowState.Deleted) payDA.InsertRow(row, true);
				foreach (DataRow row in payYsData.Tables["td_saled_dt1ys"].Rows)
					if (row.RowState != DataRowState.Deleted) payysDA.InsertRow(row, true);

				OleDbRetailHelp.CommitTransaction();
				return true;
			}
			catch (Exception e)
			{
				OleDbRetailHelp.RollbackTransaction();
				ClientLogManager.WriteError(e);
				return false;
			}
		}

		/// <summary>
		/// 根据小票号删除小票数据
		/// </summary>
		/// <param name="refno"></param>
		/// <returns></returns>
		public bool DeleteBillByRefNo(string refno)
		{
			OleDbRetailHelp.BeginTransaction();
			try
			{
				td_saledDA mainDA = new td_saledDA(false);
				td_saled_dtDA skuDA = new td_saled_dtDA(false);
				td_saled_dt1DA payDA = new td_saled_dt1DA(false);

				// Child tables are deleted before the header. With &=, every delete still runs
				// even after an earlier one reports false. A false result still commits; only an
				// exception rolls back.
				bool bIsOK = payDA.DeleteByRefNo(refno, true);
				bIsOK &= skuDA.DeleteByRefNo(refno, true);
				bIsOK &= mainDA.DeleteByRefNo(refno, true);

				OleDbRetailHelp.CommitTransaction();
				return bIsOK;
			}
			catch (Exception e)
			{
				OleDbRetailHelp.RollbackTransaction();
				ClientLogManager.WriteError(e);
				return false;
			}
		}

		public bool DeleteBillByRefNoYS(string refno)
		{
			OleDbRetailHelp.BeginTransaction();
			try
			{
				td_saledDA mainDA = new td_saledDA(false);
				td_saled_dtDA skuDA = new td_saled_dtDA(false);
				td_saled_dt1DA payDA = new td_saled_dt1DA(false);
				td_saled_dt1ysDA payysDA = new td_saled_dt1ysDA(false);

				bool bIsOK = payDA.DeleteByRefNo(refno, true);
				// The td_saled_dt1ys lines are removed along with the other payment lines, before
				// the item lines and the header.
				bIsOK &= payysDA.DeleteByRefNo(refno, true);
				bIsOK &= skuDA.DeleteByRefNo(refno, true);
				bIsOK &= mainDA.DeleteByRefNo(refno, true);

				OleDbRetailHelp.CommitTransaction();
				return bIsOK;
			}
			catch (Exception e)
			{
				OleDbRetailHelp.RollbackTransaction();
				ClientLogManager.WriteError(e);
				return false;
			}
		}
		#endregion
	}
}
