/*
 * Declares a serializable entity that holds one string setting value under an Id inherited from
 * GenericBaseEntity. The attributes on the class and properties carry its metadata, while the
 * accessors themselves only store and return values.
 */
using System;

using NConstruct.Server.Common.Attributes;
using NConstruct.Server.Common.Attributes.Validation;
using NConstruct.Server.Data.Core.Entity;

namespace AfPro.Server.Data.Af.Entity
    {
    [DefaultAttribute ( SettingValueProperty )]
    [PrimaryKeyTypeAttribute ( typeof( String ) )]
	[Serializable]
    public class AfUserSettingsEntity : GenericBaseEntity
        {
        public const String AfUserSettingsEntityName = "AfUserSettingsEntity";
        public const String SettingValueProperty = "SettingValue";

        #region State

        String _SettingValue;

        #endregion State

        #region Persistent Properties

        /// <summary>
        /// Overrides Id only so these attributes can be attached; get and set forward unchanged to
        /// base.Id.
        /// </summary>
        [RequiredAttribute]
        [VisibleAttribute]
        [AssigningIdAttribute]
        public override Object Id
            {
            get
                {
                return base.Id;
                }
            set
                {
                base.Id = value;
                }
            }
        /// <summary>
        /// The setter stores any string, null included; the 100 in FieldLengthAttribute is not
        /// checked here.
        /// </summary>
        [VisibleAttribute]
        [SortAttribute ( 1 )]
        [FilterableFieldAttribute]
        [FieldLengthAttribute(100)]
        public virtual String SettingValue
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
        #endregion Persistent Properties
        }
    }
