using RemoteTestRunner.WCFService;
using RemoteTestRunner.BusinessLogic;

namespace RemoteTestRunner.ServiceFacade
{
    public enum ServiceType
    {
        ClientService,
        ServerService
    }

    public class ServiceFactory
    {
        //the following factory method returns a service object 
        public static IRTRService GetServiceObject(ServiceType serviceType)
        {
            // ClientService runs the local library in-process, and ServerService uses WCF with the
            // configured endpoint.
            switch (serviceType)
            {
                case ServiceType.ClientService:
                    return new RtrLib();

                case ServiceType.ServerService:
                    return new ServerFacade();
                default:
                    // An undefined value, such as one cast from an int, gives null.
                    return null;
            }
        }

        //the following factory method returns a server facade - and it takes parameters, 
        //so a seperate one is required
        public static IRTRService GetServiceObject(string serviceUrl, int timeoutSeconds)
        {
            return new ServerFacade(serviceUrl, timeoutSeconds);
        }
    }
}
