/*
 * Client callbacks that receive a service table and service traits by ref, text output, and an int
 * error code.
 */
namespace com.talrerex.Deamon.Protocols.client
{
    public interface IDeamonClientService
    {
        void OnReceiveServerList(ref ServiceTable serviceTable);

        void OnRunServiceResult(ref ServiceTraits serviceTable);

        void OnOutput( string ouput );
        
        void OnClientRequestError_(int errorCode);
    }
}
