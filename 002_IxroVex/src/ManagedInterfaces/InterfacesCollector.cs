using System;
using System.Collections.Generic;

namespace ManagedInterfaces
{
	/// <summary>
	/// Where the components register the interfaces they offer while the kernel calls getInterfaces;
	/// one implementation per interface type, the kernel's own services (licence, login) included.
	/// </summary>
	public class InterfacesCollector
	{
		private readonly Dictionary<Type, object> interfaces = new Dictionary<Type, object>();

		/// <summary>
		/// A later registration of the same interface replaces the earlier one.
		/// </summary>
		public void setInterface<T>(T implementation) where T : class
		{
			interfaces[typeof(T)] = implementation;
		}

		/// <summary>
		/// Null when nobody offers the interface (its component is not there).
		/// </summary>
		public T getInterface<T>() where T : class
		{
			object implementation;
			interfaces.TryGetValue(typeof(T), out implementation);
			return implementation as T;
		}
	}
}
