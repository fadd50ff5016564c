/*
 * Queues outgoing network requests and releases them one per Update, at least 200 ms apart,
 * signing each with a SHA-256 hash parameter just before sending. Responses are wrapped in
 * XmlResponseHandler, which turns raw bytes into XML for the caller's ResponseHandler. SendRequest
 * only enqueues, so Update must be called regularly or nothing is sent.
 */
using System;
using System.Collections.Generic;
using commons.logging;
using commons.network;
using commons.services;
using commons.utils;
using UnityEngine;

namespace game.services.network
{
    public class DefaultNetworkService : LoggableMixin, Updatable, Service, NetworkService
    {
        private static readonly TimeSpan MIN_DELAY_BETWEEN_NETWORK_REQUEST = new TimeSpan(0, 0, 0, 0, 200);

        private struct PendingRequest
        {
            public readonly NetworkRequest request;
            public readonly ResponseHandler responseHandler;
            public readonly bool useCache;

            public PendingRequest(NetworkRequest request, ResponseHandler responseHandler, bool useCache)
            {
                this.request = request;
                this.responseHandler = responseHandler;
                this.useCache = useCache;
            }
        }
        private NetworkRequestSender _requestSender;
        private Queue<PendingRequest> _pendingRequests = new Queue<PendingRequest>();
        /// <summary>
        /// Set far in the past, so the first request goes out on the first Update.
        /// </summary>
        private DateTime _lastRequestLaunchTime = new DateTime(2000, 1, 1);

        public DefaultNetworkService(NetworkRequestSender networkRequestSender)
        {
            _requestSender = networkRequestSender;
        }

        public void SendRequest(NetworkRequest request, ResponseHandler responseHandler, bool useCache)
        {
            PushRequest(request, responseHandler, useCache);
        }
        /// <summary>
        /// Sorts the parameters by name, concatenates their values, appends the key and hashes the
        /// result, so the digest doesn't depend on the order in which parameters were added. For
        /// parameters a=x and b=y, the hashed text is "xy" followed by the key. The hash parameter
        /// is added after hashing and is not part of its own digest.
        /// </summary>
        private void AddHashParameter(NetworkRequest request)
        {
            List<NetworkRequest.NetworkRequestParameter> parameterList = request.GetParameters();

            string sha256Parameters = string.Empty;

            parameterList.Sort(CompareParametersAlpha);
            foreach (NetworkRequest.NetworkRequestParameter parameter in parameterList)
            {
                sha256Parameters += parameter.value;
            }

            const string key = "HASH_KEY_PLACEHOLDER";

            // Logged before the key is appended.
            logger.Debug("sha256Parameters " + sha256Parameters);
            sha256Parameters += key;

            string encodedParam = UrlEncoder.ComputeSHA256(sha256Parameters);
            request.AddParameter("hash", encodedParam);
        }
        private int CompareParametersAlpha(NetworkRequest.NetworkRequestParameter param1, NetworkRequest.NetworkRequestParameter param2)
        {
            return param1.name.CompareTo(param2.name);
        }

        private void PushRequest(NetworkRequest request, ResponseHandler responseHandler, bool useCache)
        {
            _pendingRequests.Enqueue(new PendingRequest(request, responseHandler, useCache));
        }

        public void Update()
        {
            // Sends at most one request per Update, so a burst drains at the slower of the frame
            // rate and one request per 200 ms.
            if (_pendingRequests.Count > 0 && IsMinDelayBetweenRequestsPassed())
            {
                ActualSendRequest(_pendingRequests.Dequeue());
            }
        }

        private bool IsMinDelayBetweenRequestsPassed()
        {
            return DateTime.Now - _lastRequestLaunchTime > MIN_DELAY_BETWEEN_NETWORK_REQUEST;
        }

        private void ActualSendRequest(PendingRequest pendingRequest)
        {
            NetworkRequest request = pendingRequest.request;
            // Signing at send time uses the parameters as they are when the request leaves the
            // queue.
            AddHashParameter(request);
            _requestSender.Send(request, new XmlResponseHandler(pendingRequest.responseHandler), pendingRequest.useCache);
            // Measured from the send call, not from the response.
            _lastRequestLaunchTime = DateTime.Now;
        }
    }
}
