/*
 * One stock row: item code, name and alias, quantity, and position and warehouse codes with names.
 */
namespace EvveNex.WMS.DAL.Model
{
	public class Query_Stock_Current_Details
	{
		
		public string id {get;set;}
		
		public string cinvcode {get;set;}
		
		public string cinvname { get; set; }
		
		public string calias { get; set; }
		
		/// <summary>
		/// Not nullable, so an unset quantity reads as zero.
		/// </summary>
		public decimal iqty { get; set; }
		
		public string cpositioncode { get; set; }
		
		public string cposition { get; set; }
		
		public string cwarehouse { get; set; }
		
		public string cwarehousecode { get; set; }
		
		
		
	}
}
