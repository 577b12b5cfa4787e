using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Serialization;

public static class TC
{
	// Returns an array with all the sub-classes of aBaseClass
	// Searches every assembly loaded in the current domain
	// Returns an empty array if aBaseClass has no sub-classes
	public static Type[] GetAllSubTypes(Type aBaseClass)
	{
		var result = new List<Type>();
		var assemblies = AppDomain.CurrentDomain.GetAssemblies();
		Type[] types = null;

		foreach (var assembly in assemblies)
		{
			types = assembly.GetTypes();

			foreach (var type in types)
			{
				// The base class itself is never included.
				if (type.IsSubclassOf(aBaseClass))
					result.Add(type);
			}
		}

		return result.ToArray();
	}
	
	/// <summary>
	/// Matches the short name case-sensitively and returns the first hit, or null. Every call
	/// rescans all assemblies.
	/// </summary>
	public static Type GetType(Type t, string typeName)
	{
		Type[] types = TC.GetAllSubTypes(t);
		
		foreach (var type in types)
		{
			if (type.Name == typeName)
			{
				return type;
			}
		}
		
		return null;
	}
}
