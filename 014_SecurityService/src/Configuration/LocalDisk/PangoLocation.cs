/*
 * A location record stored in LiteDB: its id, city, country, country code, a description and a
 * flag marking the best location.
 */
using LiteDB;
using System.Diagnostics;

namespace SecurityService.Configuration.LocalDisk
{
	[DebuggerDisplay("(City={City}, Country={Country}, Id={Id})")]
	public class PangoLocation
	{
		[BsonField]
		public string Id { get; set; }

		[BsonField]
		public string City { get; set; }

		[BsonField]
		public string Description { get; set; }

		[BsonField]
		public string CountryCode { get; set; }

		[BsonField]
		public bool IsBestLocation { get; set; }

		[BsonField]
		public string Country { get; set; }
	}
}
