/*
 * Wraps a state, a message and one returned user record.
 */
namespace EvveNex.WMS.DAL.Model.Base
{
	public class RightLogin
	{
		
		public string state {get;set;}
		
		public string message {get;set;}
		
		public Base_UserEntity data {get;set;}
		
		
		
	}
}
