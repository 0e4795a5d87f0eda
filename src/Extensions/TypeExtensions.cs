using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace FenteLio.Extensions
{
	public static class TypeExtensions
	{
		#region Methods

		/// <summary>
		/// Returns public properties without the SkipPropertyForQuery attribute, to leave them out
		/// of generated queries. Drops Version and SerializedEntityToSync for every type. The SQL
		/// Server helper uses this for its column lists and its parameters, which keeps the two
		/// aligned; order is whatever GetProperties returns.
		/// </summary>
		public static PropertyInfo[] GetFilteredProperties(this Type type)
		{
			var props = type.GetProperties();
			var list = new List<PropertyInfo>();
			foreach (var propertyInfo in props)
			{
				if (propertyInfo.Name.Equals("Version")) { continue; }
				if (propertyInfo.Name.Equals("SerializedEntityToSync")) { continue; }
				if (Attribute.IsDefined(propertyInfo, typeof(SkipPropertyForQuery))) { continue; }

				list.Add(propertyInfo);
			}
			return list.ToArray();
		}

		#endregion
	}
}
