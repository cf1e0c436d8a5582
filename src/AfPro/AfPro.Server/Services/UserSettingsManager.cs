/*
 * Keeps every user setting in a static dictionary keyed by the setting key's enum name and writes
 * each change through to the database. The static constructor fills the dictionary once from all
 * stored setting rows. Value therefore reads only memory and returns null for a key with no row.
 * Each instance carries one pending write, either a key and value or the first-run flag, and
 * Process applies it through Cache.
 */
using System.Collections;
using System.Collections.Generic;

using NHibernate;

using NConstruct.Server.Common.Attributes;
using NConstruct.Server.Common.Core.Collections;
using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Services.SystemRemote;


using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Services.Dao;
using AfPro.Server.Data.Enumerations;

namespace AfPro.Server.Services
	{
	public class UserSettingsManager : IServiceProcessor
		{
		readonly bool _IsFirstRun;
		readonly string _TwoLetterISOLanguageName;
		readonly AfEnumerations.UserSettingsKeys _Key;
		readonly string _Value;

		/// <summary>
		/// Shared by all instances and threads; keys are enum member names such as "TasksPerPage".
		/// </summary>
		private static readonly Dictionary<string, string> _Cache = new Dictionary<string, string>();

		#region IServiceProcessor Members

		public void Process()
			{
			if ( _IsFirstRun )
				{
				// The first-run constructor leaves _Key and _Value at their defaults, so this
				// branch writes FirstRunFinished instead.
				Cache( AfEnumerations.UserSettingsKeys.FirstRunFinished, "True" );
				}
			else
				{
				Cache ( _Key, _Value );
				}
			}

		#endregion IServiceProcessor Members

		static UserSettingsManager()
			{
			var session = SessionContext.SessionProvider.GetSession();
			// Dictionary.Add throws on a repeated Id, so duplicate setting rows make type
			// initialization fail.
			IList s = new ActionableList<AfUserSettingsEntity>(setting => _Cache.Add( ( string ) setting.Id, setting.SettingValue) );
			session.CreateCriteria( typeof( AfUserSettingsEntity ) ).List( s );
			}

		/// <summary>
		/// Constructor when the second <code>UserSettingsManager</code> constructor is not needed and hence the parameter <code>IsFirstRun</code> is absent
		/// </summary>
		/// <param name="key">e.g. restored page number on exit...</param>
		/// <param name="value">e.g. 1, 5, 11, 45...</param>
		public UserSettingsManager( AfEnumerations.UserSettingsKeys key, string value )
			{
			_Key = key;
			_Value = value;
			}
		public UserSettingsManager( bool isFirstRun, string twoLetterISOLanguageName )
			{
			_IsFirstRun = isFirstRun;
			_TwoLetterISOLanguageName = twoLetterISOLanguageName;
			}
		/// <summary>
		/// value of userSettingsKey
		/// </summary>
		/// <param name="key">a key in keys array</param>
		/// <returns>the value of userSettingsKey</returns>
		public static string Value( AfEnumerations.UserSettingsKeys key )
			{
			string value = null;
			_Cache.TryGetValue ( key.ToString(), out value );
			return value;
			}
		public void Cache( AfEnumerations.UserSettingsKeys key, string value )
			{
			// The dictionary is updated before the database, so if loading or updating the row
			// fails, the cache already holds the new value.
			_Cache[ key.ToString() ] = value;
			ISession s = SessionContext.SessionProvider.GetSession();
			AfUserSettingsEntity entity = s.Load<AfUserSettingsEntity>( key.ToString() );
			entity.SettingValue = value;
			s.Update( entity );
			}
		}
	}
