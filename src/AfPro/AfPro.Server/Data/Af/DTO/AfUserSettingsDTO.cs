/*
 * Carries a single user setting, a string id plus its string value, as a serializable data
 * transfer object tied to AfUserSettingsEntity by the RootEntityType attribute. The constructor
 * fills both values, and SettingValue can be changed afterwards.
 */
using System;
using NConstruct.Server.Common.Attributes;
using NConstruct.Server.Data.Core.DTO;
using AfPro.Server.Data.Af.Entity;

namespace AfPro.Server.Data.Af.DTO
{
    /// <summary>
    /// Generated C# DTO class definition for AfUserSettingsDTO
    /// </summary>
    [Serializable]
    [RootEntityType(typeof (AfUserSettingsEntity))]
	public class AfUserSettingsDTO : GenericBaseDTO
	{
	
		#region Generated Constants for AfUserSettingsDTO
		public const string AfUserSettingsDTOName = "AfUserSettingsDTO";
		/// <summary>
		/// Empty here, so this DTO declares no data key names through this constant.
		/// </summary>
		public const string DataKeyNames = "";
		
		// AfUserSettingsDTO property constants
		public const string SettingValuePropertyName = "SettingValue";
		#endregion
		
		#region Private Fields
		/// <summary>
		/// Backing field for SettingValue. It is set by the constructor and by the property setter.
		/// </summary>
		private string _SettingValue;
		#endregion
		
		#region Construction and Finalization
		public AfUserSettingsDTO (
		   string id,
		   string settingValue)
		{
			Id = id;
			_SettingValue = settingValue;
		}
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// RootPropertyName ties this property to the entity property of the same name, and Sort(1)
		/// gives its position.
		/// </summary>
		[RootPropertyName("SettingValue")]
		[Sort(1)]
		[Visible]
		public virtual string SettingValue
		{
			get
			{
				return _SettingValue;
			}
			set
			{
				_SettingValue = value;
			}
		}
		#endregion
	}
}
