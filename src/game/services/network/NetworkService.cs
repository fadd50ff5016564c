/*
 * Sends requests to the game server; it must be updated each frame to send what was queued.
 */
using commons.network;
using commons.services;

namespace game.services.network
{
    public interface NetworkService : Updatable, Service
    {
        void SendRequest(NetworkRequest request, ResponseHandler responseHandler, bool useCache);
    }
}
