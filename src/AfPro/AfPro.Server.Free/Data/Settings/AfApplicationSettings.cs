using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using NConstruct.Server.Data;
using NConstruct.Server.Data.Core.Settings;

namespace AfPro.Server.Data.Settings
	{
	[DataContract]
	[Serializable]
	public class AfApplicationSettings : BaseApplicationSettings
		{
		string _NavBarPaintStyleKind;
		/// <summary>
		/// gets or sets the paint style kind of the nav bar control
		/// </summary>
		[DataMember]
		[Description ( "PaintStyleKind, a DevExpress NavBar property. Possible values: Default, ExplorerBar, NavigationPane, SideBar." )]
		[DefaultValue ( "Default" )]
		public string NavBarPaintStyleKind
			{
			get
				{
				return _NavBarPaintStyleKind;
				}
			set
				{
				_NavBarPaintStyleKind = value;
				}
			}
		}
	}
