using System.Xml;

namespace game.services.network
{
    /// <summary>
    /// Implements ResponseHandler with empty methods, for requests whose response, success or
    /// failure, can be ignored.
    /// </summary>
    public class DummyResponseHandler : ResponseHandler
    {
        public DummyResponseHandler()
        {
        }

        public void OnError(string message)
        {
        }

        public void OnSuccess(XmlReader reader)
        {
        }

        public void OnCache(XmlReader reader)
        {
        }
    }
}
