/*
 * Plain data holder for one user account: identity, contact details, organisation, company,
 * department and role links, status flags and audit stamps, with no behaviour of its own;
 * RightLogin carries one as its data.
 */
namespace EvveNex.WMS.DAL.Model.Base
{
	using System;

	public class Base_UserEntity
	{
        
		public string F_Id {get;set;}
        
		public string F_UserId {get;set;}
        
		public string F_UserName {get;set;}
        
		public string F_PassWord {get;set;}
        
		/// <summary>
		/// Gender, birthday, status, admin flag and sort code are nullable, so callers must handle
		/// a missing value instead of assuming false or zero.
		/// </summary>
		public bool? F_Gender {get;set;}
        
		public DateTime? F_Birthday {get;set;}
        
		public string F_MobilePhone {get;set;}
        
		public string F_TelPhone {get;set;}
        
		public string F_Email {get;set;}
        
		public string F_OrganizationId {get;set;}
        
		public string F_StrongHoldId {get;set;}
        
		public string F_CompanyId {get;set;}
        
		public string F_DepartmentId {get;set;}
        
		public string F_RoleId {get;set;}
        
		public int? F_Status {get;set;}
        
		public bool? F_IsAdministrator {get;set;}
        
		public int? F_SortCode {get;set;}
        
		public string F_Description {get;set;}
        
		public DateTime? F_CreatorTime {get;set;}
        
		public string F_CreatorUserId {get;set;}
        
		public DateTime? F_LastModifyTime {get;set;}
        
		public string F_LastModifyUserId {get;set;}
        
		public DateTime? F_DeleteTime {get;set;}
        
		public string F_DeleteUserId {get;set;}
	}
}
