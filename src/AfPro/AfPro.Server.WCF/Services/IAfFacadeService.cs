using System.ServiceModel;

namespace AfPro.Server.WCFServices
    {
    /// <summary>
    /// the WCF service contract of AfFacadeService
    /// </summary>
    [ServiceContract]
    public interface IAfFacadeService
        {
        }
    }
