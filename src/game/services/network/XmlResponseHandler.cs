/*
 * Adapts the raw byte callbacks of the network layer to the XML callbacks of a ResponseHandler.
 * Each payload is parsed from memory, and a root element named ErrorResponse is treated as a
 * server error. The stream is closed as soon as the callback returns, so handlers must finish
 * reading the XmlReader before returning.
 */
using System;
using System.IO;
using System.Xml;
using commons.logging;
using commons.network;
using UnityEngine;

namespace game.services.network
{
    internal class XmlResponseHandler : LoggableMixin, NetworkResponseHandler
    {
        private const string ERROR_RESPONSE_ELEMENT_NAME = "ErrorResponse";

        private ResponseHandler _responseHandler;

        public XmlResponseHandler(ResponseHandler responseHandler)
        {
            _responseHandler = responseHandler;
        }

        public void OnError(int statusCode, string message)
        {
            _responseHandler.OnError(message);
        }

        public void OnCache(byte[] data)
        {
            Stream stream = null;
            try
            {
                stream = new MemoryStream(data);

                var reader = XmlReader.Create(stream);
                reader.MoveToContent();
                // Cached error responses are dropped without calling the handler at all.
                if (reader.NodeType != XmlNodeType.Element || !ERROR_RESPONSE_ELEMENT_NAME.Equals(reader.Name))
                {
                    _responseHandler.OnCache(reader);
                }

                return;
            }
            catch (Exception exception)
            {
                // Parse failures on cached data are only logged; the handler is not told.
                logger.Error("Cache error", exception);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        public void OnSuccess(byte[] data)
        {
            Stream stream = null;
            try
            {
                stream = new MemoryStream(data);

                var reader = XmlReader.Create(stream);
                reader.MoveToContent();
                // An ErrorResponse root becomes an OnError call, with the element's text as the
                // message.
                if (reader.NodeType == XmlNodeType.Element && ERROR_RESPONSE_ELEMENT_NAME.Equals(reader.Name))
                {
                    string message = readErrorTag(reader);
                    _responseHandler.OnError(message);
                }
                else
                {
                    // The reader is passed positioned on the root element.
                    _responseHandler.OnSuccess(reader);
                }

                return;
            }
            catch (Exception exception)
            {
                logger.Error("Request error", exception);
                // This also catches exceptions thrown by the handler's own OnSuccess, which is
                // then followed by an OnError call to the same handler.
                _responseHandler.OnError(exception.Message);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        private string readErrorTag(XmlReader reader)
        {
            // Reads the text inside the current element and moves past its end tag.
            return reader.ReadElementContentAsString();
        }
    }
}
