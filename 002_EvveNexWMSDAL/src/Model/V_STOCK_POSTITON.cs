/*
 * Row for one storage position: warehouse, type, usage, item and pallet, mostly as paired code and
 * name strings.
 */
namespace EvveNex.WMS.DAL.Model
{
	using System;

	
	public class V_STOCK_POSTITON
	{
		
		public string id {get;set;}
		
		public string wareid {get;set;}
		
		public string cwareid {get;set;}
		
		public string cwarename {get;set;}
		
		public string ctype {get;set;}
		
		public string ctyename {get;set;}
		
		public string cpositioncode {get;set;}
		
		public string cposition {get;set;}
		
		public string cinvname {get;set;}
		
		public string usage {get;set;}
		
		public string usagename {get;set;}
		
		public string palletcode {get;set;}
		
		public string hasPallet {get;set;}
		
		public string cinvcode { get; set; }
		
		public string productcode { get; set; }
		 
		public string hasPalletname { get; set; }
		
		/// <summary>
		/// Typed as plain System.Array, so readers must cast each element; it sits beside the
		/// single palletcode string.
		/// </summary>
		public Array palletcodes { get; set; }
		
		
		
	}
}
