/*
 * Pairs an integer return code with a message text.
 */
namespace EvveNex.WMS.DAL.Model.Base
{
	public class CheckSeparateBO
	{
		
		public int ReturnValue {get;set;}
		
		public string MSG {get;set;}
		
		
		
	}
}
