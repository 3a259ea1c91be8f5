/*
 * Lists ticket discount activities open at one store at a given time whose Amount threshold the
 * purchase amount reaches, by joining TDefTicketDis with its store links in a Jet SQL query and
 * filling TDefTicketDisData.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using pos.ClientConfig;
using pos.ClientDataAccess.DABase;
using pos.ClientDataModel;


namespace pos.ClientDataAccess
{
	public class TDefTicketDisDA:_OleDbDABase
	{
		public TDefTicketDisDA():base(true){}
		public TDefTicketDisDA(bool IsFilled):base(IsFilled){}
	
	    public TDefTicketDisData GetTicketDis(string store,string datetime,double amount)
		{
            store = SqlText(store);
            datetime = SqlDate(datetime);
            // Rows pass when DateBeg <= time <= DateEnd at minute precision and Amount <= amount;
            // with amount 150, thresholds 100 and 150 qualify but 200 does not.
            string cmdText = @"SELECT a.ActiveId,a.ActiveName,a.datebeg,a.dateend,a.Amount,a.Dprice,a.IfAcc, "+
                          "a.Opr, a.Oprdate "+
                          "FROM TDefTicketDis AS a, TDefTicketDisRel AS b "+
                          "WHERE a.ActiveId = b.ActiveId  and store = '"+ store + "' "+ 
                          "and datediff('n',a.DateBeg ,#" + datetime +
                          "#) >= 0  and datediff('n',a.Dateend, #" + datetime +
                          "#) <= 0 and a.amount<="+amount;
			return (TDefTicketDisData)FillDataSet(new TDefTicketDisData(),cmdText,"TDefTicketDis");				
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
