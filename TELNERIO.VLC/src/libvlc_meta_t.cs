/*
 * Metadata keys are numbered from 0 in declaration order, so each member's position is its native
 * value: libvlc_meta_Album is 4 and libvlc_meta_DiscTotal is 25. Inserting a member shifts every
 * later value.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_meta_t
	{
		libvlc_meta_Title,
		libvlc_meta_Artist,
		libvlc_meta_Genre,
		libvlc_meta_Copyright,
		libvlc_meta_Album,
		libvlc_meta_TrackNumber,
		libvlc_meta_Description,
		libvlc_meta_Rating,
		libvlc_meta_Date,
		libvlc_meta_Setting,
		libvlc_meta_URL,
		libvlc_meta_Language,
		libvlc_meta_NowPlaying,
		libvlc_meta_Publisher,
		libvlc_meta_EncodedBy,
		libvlc_meta_ArtworkURL,
		libvlc_meta_TrackID,
		libvlc_meta_TrackTotal,
		libvlc_meta_Director,
		libvlc_meta_Season,
		libvlc_meta_Episode,
		libvlc_meta_ShowName,
		libvlc_meta_Actors,
		libvlc_meta_AlbumArtist,
		libvlc_meta_DiscNumber,
		libvlc_meta_DiscTotal
	}
}
