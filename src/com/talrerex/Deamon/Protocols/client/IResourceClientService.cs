/*
 * Client callbacks that receive a machine id or an int error code.
 */
namespace com.talrerex.Deamon.Protocols.client
{
    public interface IResourceClientService
    {
        void OnResponseMachine(int id);
        void OnClientRequestError_(int errorCode);
    }
}
