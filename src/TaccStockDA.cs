using System.Data;
using System.Data.OleDb;
using pos.ClientConfig;
using pos.ClientDataModel ;
using pos.ClientDataAccess.DABase;


namespace pos.ClientDataAccess
{
	/// <summary>
	/// 门市库存访问
	/// </summary>
	public class TaccStockDA :_OleDbStockDABase
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public TaccStockDA()
		{
		}
		/// <summary>
		/// 获取门市的库存
		/// </summary>
		/// <param name="store">门市编码</param>
		/// <param name="sku">物料编码</param>
		public TaccStockData  GetQty(string store,string sku)
		{
			// Both values are escaped and placed inside quoted literals.
			string SQLStr=string.Format("select Qty from TaccStock Where Store='{0}' and Sku='{1}'",OleDbHelp.EscapeText(store),OleDbHelp.EscapeText(sku));
			return this.Select(SQLStr,"TaccStock" );
		}

	}
}
