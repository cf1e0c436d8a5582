// Stand-in for the attributes of the NConstruct application framework, which no registry serves.
// The entities and DTOs carry them as metadata for NConstruct's generated client; nothing here reads them.
using System;

namespace NConstruct.Server.Common.Attributes
{
    public class DefaultAttribute : Attribute
    {
        public DefaultAttribute(string propertyName)
        {
        }
    }

    public class PrimaryKeyTypeAttribute : Attribute
    {
        public PrimaryKeyTypeAttribute(Type type)
        {
        }
    }

    public class VisibleAttribute : Attribute
    {
    }

    public class AssigningIdAttribute : Attribute
    {
    }

    public class SortAttribute : Attribute
    {
        public SortAttribute(int order)
        {
        }
    }

    public class FilterableFieldAttribute : Attribute
    {
    }

    public class FieldLengthAttribute : Attribute
    {
        public FieldLengthAttribute(int length)
        {
        }
    }

    public class RootEntityTypeAttribute : Attribute
    {
        public RootEntityTypeAttribute(Type entityType)
        {
        }
    }

    public class RootPropertyNameAttribute : Attribute
    {
        public RootPropertyNameAttribute(string propertyName)
        {
        }
    }
}

namespace NConstruct.Server.Common.Attributes.Validation
{
    public class RequiredAttribute : Attribute
    {
    }
}

namespace NConstruct.Server.WCFServices.SessionBehavior
{
    /// <summary>
    /// marks a WCF service whose calls NConstruct runs in an NHibernate session; nothing hosts the service here
    /// </summary>
    public class NHibernateServiceBehaviorAttribute : Attribute
    {
    }
}
