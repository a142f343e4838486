/*
 * One slot of the top ranking, showing either an album with its name and score or an empty
 * placeholder. SetSlotInfo and SetSlotDefault each switch both pairs of widgets, so whichever was
 * called last decides what is visible.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
	public class TopSlot : View
	{
		public UICache AlbumEmptyBox = null;
		public UICache AlbumEmptyName = null;
		public UICache AlbumBox = null;
		public UICache AlbumName = null;
		public UICache Score = null;

		public void SetSlotInfo(TexturePath path, string name, string score)
		{
			// set uv
			Rect uv = AlbumBox.texture.uvRect;
			// Same 1/256 inset on each side as the song tile, trimming the border of the album
			// texture.
			float offset = 1f / 256.0f;
			
			uv.x = uv.y = offset;
			uv.width = uv.height = 1.0f - (offset * 2.0f);
			
			AlbumBox.texture.uvRect = uv;

			AlbumBox.gameObject.SetActive( true );
			AlbumName.gameObject.SetActive( true );

			AlbumEmptyBox.gameObject.SetActive( false );
			AlbumEmptyName.gameObject.SetActive( false );
			
			UIWidgetExtension.SetTexture(AlbumBox.texture, path);

			AlbumName.label.text = name;
			Score.label.text = score;
		}

		public void SetSlotDefault()
		{
			AlbumBox.gameObject.SetActive( false );
			AlbumName.gameObject.SetActive( false );

			AlbumEmptyBox.gameObject.SetActive( true );
			AlbumEmptyName.gameObject.SetActive( true );

			// Empty slots get a localized placeholder name and a dash as their score.
			AlbumEmptyName.label.text = LocaleControl.GetString(40103026);
			Score.label.text = "-";
		}
	}
}
