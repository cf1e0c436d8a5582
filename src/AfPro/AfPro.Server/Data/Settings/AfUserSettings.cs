/*
 * Holds two per-user appearance settings on top of the inherited BaseUserSettings: a global theme
 * name and a navigation bar paint style. Each one is a plain get/set over a private field. The
 * class is marked for both binary and data contract serialization.
 */
using System;
using System.ComponentModel;
using NConstruct.Server.Data.Core.Settings;
using System.Runtime.Serialization;

namespace AfPro.Server.Data.Settings
{
    [Serializable]
    [DataContract]
    public class AfUserSettings : BaseUserSettings
    {
        #region Private  members
        private string _GlobalAppearance;
        private string _NavBarPaintStyleName;


        #endregion

        #region Public properties

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [DataMember]
        [Description("Default appearance theme name (not used for core Microsoft UI controls).")]
        [DefaultValue("Black"), ReadOnly(true)]
        public string GlobalAppearance
        {
            get { return _GlobalAppearance; }
            set { _GlobalAppearance = value; }
        }
        [DataMember]
        [Description("PaintStyleName, a DevExpress NavBar property. See DevExpress documentation for possible values.")]
        [DefaultValue("Default")]
        public string NavBarPaintStyleName
        {
            get { return _NavBarPaintStyleName; }
            set { _NavBarPaintStyleName = value; }
        }
        #endregion
    }
}
