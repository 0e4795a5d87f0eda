using System;

namespace FenteLio.Extensions
{
	/// <summary>
	/// Marker attribute; its presence is all that GetFilteredProperties looks at.
	/// </summary>
	public class SkipPropertyForQuery : Attribute {}
}
