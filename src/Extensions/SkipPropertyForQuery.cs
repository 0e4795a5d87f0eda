using System;

namespace FenteLio.Extensions
{
	/// <summary>
	/// Marker attribute; GetFilteredProperties leaves out every property that carries it, as well as
	/// Version and SerializedEntityToSync.
	/// </summary>
	public class SkipPropertyForQuery : Attribute {}
}
