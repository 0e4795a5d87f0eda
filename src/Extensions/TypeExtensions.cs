using System;
using System.Linq;
using System.Reflection;

namespace FenteLio.Extensions
{
	public static class TypeExtensions
	{
		#region Methods

		/// <summary>
		/// Returns public properties without the SkipPropertyForQuery attribute, to leave them out
		/// of generated queries.
		/// </summary>
		public static PropertyInfo[] GetFilteredProperties(this Type type)
		{
			return type
				.GetProperties()
				.Where(pi => !Attribute.IsDefined(pi, typeof(SkipPropertyForQuery)))
				.ToArray();
		}

		#endregion
	}
}
