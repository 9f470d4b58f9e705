using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace C1.FenleVel
{
	/// <summary>
	/// An internal class that implements the basic service provider interface.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ServiceBag : IServiceProvider
	{
		/// <summary>
		/// Adds the specified service to the service container.
		/// </summary>
		/// <param name="serviceType">The type of the service to add.</param>
		/// <param name="service">An instance of the service type to add. </param>
		public void AddService(Type serviceType, object service)
		{
			// The first registration wins: adding a type again is ignored, so remove it first to
			// replace it. A null type throws.
			if (!_services.ContainsKey(serviceType))
			{
				_services.Add(serviceType, service);
			}
		}

		/// <summary>
		/// Removes the specified service from the service container.
		/// </summary>
		/// <param name="serviceType">The type of the service to remove.</param>
		public void RemoveService(Type serviceType)
		{
			if (_services.ContainsKey(serviceType))
			{
				_services.Remove(serviceType);
			}
		}

		/// <summary>
		/// Gets the service object of the specified type. This method looks within the current container.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		/// <returns>An instance of the service, or a null reference if there is no service of the given type.</returns>
		public object GetService(Type serviceType)
		{
			// An unregistered type gives null, not an exception.
			if (_services.ContainsKey(serviceType))
			{
				return _services[serviceType];
			}
			return null;
		}

		/// <summary>
		/// Keyed by exact Type, so a base type or interface does not match.
		/// </summary>
		private Dictionary<Type, object> _services = new Dictionary<Type, object>();
	}
}
