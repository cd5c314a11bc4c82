using System;
using System.Resources;

namespace XPeriment
{
	/// <summary>
	/// Reads strings from the library's embedded resources. A missing resource or key gives null,
	/// which the callers use to tell which design tables exist.
	/// </summary>
	internal class ResourceReader
	{
		private static ResourceManager strings;
		private static System.Collections.Hashtable managers = new System.Collections.Hashtable();

		/// <summary>Looks a key up in the general strings (XPeriment.Resources.Strings).</summary>
		public static string getResourceString(string key)
		{
			if (strings == null)
				strings = new ResourceManager("XPeriment.Resources.Strings", typeof(ResourceReader).Assembly);
			return get(strings, key);
		}

		/// <summary>Looks a key up in the resource named after the given resource class.</summary>
		public static string getResourceString(string key, Type resourceType)
		{
			ResourceManager manager = (ResourceManager)managers[resourceType];
			if (manager == null)
			{
				manager = new ResourceManager(resourceType.FullName, resourceType.Assembly);
				managers[resourceType] = manager;
			}
			return get(manager, key);
		}

		private static string get(ResourceManager manager, string key)
		{
			try
			{
				return manager.GetString(key);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
