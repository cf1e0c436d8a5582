/*
 * Defines a schema upgrade step that adds nothing to SchemaUpgrade.
 */
using AfPro.Server.Data;
using NConstruct.Server.Services.Core;

namespace AfPro.Server.Upgrade.UpgradeTo0x
{
    public class UpgradeTo0_0 : SchemaUpgrade
    {
    }
}
