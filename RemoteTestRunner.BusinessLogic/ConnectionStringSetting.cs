/*
 * Names the connection-string settings a caller can ask for. GetDataSources uses DataSource to
 * read a data source's file path.
 */
namespace RemoteTestRunner.BusinessLogic
{
    public enum ConnectionStringSetting
    {
        ApplicationName,
        ConnectionTimeout,
        CurrentLanguage,
        Database,
        DataSource,
        Encrypt,
        IntegratedSecurity,
        Instance,
        PacketSize,
        Password,
        PersistSecurityInfo,
        Server,
        ServerAndInstance,
        UserId,
        WorkstationId
    }
}
