/*
 * Asset row for an artist: a localized name key, group, optional position, image names, dates
 * stored as ints and a flag for whether a profile image exists.
 */
using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset {
	public class ArtistData : IAsset, ISorted {
		public int localeName { get; set; }
		public short group { get; set; }
		public PositionType? position { get; set; }
		public string nameImage { get; set; }
		public string profileImage { get; set; }
		public string emptyImageSmall { get; set; }
		public string emptyImageLarge { get; set; }
		public int birthday { get; set; }
		public int debut { get; set; }
		public int debutAlbum { get; set; }
		public bool isProfileImage { get; set; }
		/// <summary>
		/// Read from the JSON key orderIndex.
		/// </summary>
		[JsonProperty("orderIndex")]
		public short index { get; set; }
	}
}
