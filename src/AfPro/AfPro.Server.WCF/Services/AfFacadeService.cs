/*
 * Declares a WCF service implementing IAfFacadeService that adds only an empty constructor. The
 * attributes create one instance per session, let calls within that session run at the same time,
 * and allow ASP.NET compatibility mode, so any state added here must tolerate concurrent access.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;

using NConstruct.Server.Data;
using NConstruct.Server.WCFServices.SessionBehavior;

using AfPro.Server.Data.Af.DTO;
using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Data.Enumerations;
using AfPro.Server.Services;
using AfPro.Server.Services.Dao;


namespace AfPro.Server.WCFServices
    {
    [ServiceBehavior ( ConcurrencyMode = ConcurrencyMode.Multiple, InstanceContextMode = InstanceContextMode.PerSession )]
    [NHibernateServiceBehaviorAttribute]
    [AspNetCompatibilityRequirements ( RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed )]
    public class AfFacadeService : IAfFacadeService
        {
        #region IAfFacadeService Members
        #endregion IAfFacadeService Members

        public AfFacadeService()
            {
            }
        }
    }
