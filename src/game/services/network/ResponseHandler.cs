/*
 * Receives the parsed outcome of a game server request: a cached answer, the fresh answer, or an
 * error message.
 */
using System.Xml;

namespace game.services.network
{
    public interface ResponseHandler
    {
        void OnError(string message);

        void OnSuccess(XmlReader reader);

        void OnCache(XmlReader reader);
    }
}
