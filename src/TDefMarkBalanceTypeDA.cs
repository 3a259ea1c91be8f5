/*
 * Reads balance-type codes and names from TDefMarkBalanceType into a TDefMarkBalanceTypeData set,
 * either every row or only one store's rows.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;

namespace pos.ClientDataAccess
{
	public class TDefMarkBalanceTypeDA : _OleDbDABase
	{
		public TDefMarkBalanceTypeDA():base(true){}
		public TDefMarkBalanceTypeDA(bool IsFilled):base(IsFilled){}
	
		public TDefMarkBalanceTypeData GetDataAll()
		{                     
            string cmdText = @"SELECT BalanceType,BalanceTypeName FROM TDefMarkBalanceType" ;
			return (TDefMarkBalanceTypeData)FillDataSet(new TDefMarkBalanceTypeData(),cmdText,"TDefMarkBalanceType");
		}

        public TDefMarkBalanceTypeData GetDataAll(string store)
        {
            // A null store concatenates as an empty string, so the filter becomes store = ''.
            string cmdText = @"SELECT BalanceType,BalanceTypeName,store FROM TDefMarkBalanceType where store = '" + SqlText(store) + "'";
            return (TDefMarkBalanceTypeData)FillDataSet(new TDefMarkBalanceTypeData(), cmdText, "TDefMarkBalanceType");
        }

        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside the '...' literal it is spliced
            // into.
            return value == null ? null : value.Replace("'", "''");
        }
	}
}
