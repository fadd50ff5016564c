/*
 * Collects a service name and an ordered list of name/value parameters, which a sender later turns
 * into a request. Parameters keep their insertion order, and duplicates are kept unless they are
 * added through AddParameterIfAbsent.
 */
using commons.logging;
using System.Collections.Generic;

namespace commons.network
{
	public class NetworkRequest : LoggableMixin
	{
		public readonly string serviceName;

		private List<NetworkRequestParameter> _parameters = new List<NetworkRequestParameter>();

		public NetworkRequest(string serviceName)
		{
			this.serviceName = serviceName;
		}
		
		public void AddParameter(string key, object value)
		{
			_parameters.Add(new NetworkRequestParameter(key, value));
		}

		public void AddParameterIfAbsent(string key, object value)
		{
			NetworkRequestParameter parameter = new NetworkRequestParameter(key, value);
			// Only a match on both name and value counts, so the same name with a different value
			// is still added.
			if (!_parameters.Contains(parameter))
			{
				_parameters.Add(parameter);
			}
		}

		/// <summary>
		/// Returns the live list, so anything a caller adds to it becomes part of this request.
		/// </summary>
		public List<NetworkRequestParameter> GetParameters()
		{
			return _parameters;
		}

		public struct NetworkRequestParameter
		{
			public readonly string name;

			public readonly object value;

			public NetworkRequestParameter(string name, object value)
			{
				this.name = name;
				this.value = value;
			}

			public bool Equals(NetworkRequestParameter other)
			{
				return object.Equals(other.name, name) && object.Equals(other.value, value);
			}

			public override bool Equals(object obj)
			{
				if (object.ReferenceEquals(null, obj))
				{
					return false;
				}
				if (obj.GetType() != typeof(NetworkRequestParameter))
				{
					return false;
				}
				return Equals((NetworkRequestParameter)obj);
			}

			public override int GetHashCode()
			{
				return name.GetHashCode() * 397 ^ value.GetHashCode();
			}
		}
	}
}
