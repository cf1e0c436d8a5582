// Stand-in for NHibernate.ByteCode.LinFu, the LinFu proxy package of NHibernate 2 and 3, which no registry serves.
// AfFreeRepository names its ProxyFactoryFactory; NHibernate 5's own proxy factory does that work.
namespace NHibernate.ByteCode.LinFu
{
    public class ProxyFactoryFactory : NHibernate.Bytecode.StaticProxyFactoryFactory
    {
    }
}
