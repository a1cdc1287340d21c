namespace com.talrerex.Deamon.Protocols.client
{
    /// <summary>
    /// The daemon's list of services, handed to OnReceiveServerList.
    /// </summary>
    public class ServiceTable
    {
    }

    /// <summary>
    /// One service's run result, handed to OnRunServiceResult.
    /// </summary>
    public class ServiceTraits
    {
    }
}
