/*
 * Shows a player's face texture and a tier tint, and acts as an IWaitable that stays unfinished
 * while an assigned face widget is still disabled.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class Profile : View, IWaitable
    {
        public UITexture Face = null;
        public UICache Tier = null;

		#region property
        public bool IsDone
        {
            get
            {
                if( this
                    && null != this.gameObject
                    && this.gameObject.activeSelf
                    && null != Face
                    && Face.enabled == false ){
                    return false;
                }
                return true;
            }
        }
		#endregion

		#region component event
        private void Awake()
        {
            // Turning off useGUILayout skips Unity's GUI layout pass for this component.
            this.useGUILayout = false;
        }
		#endregion

        #region UI
		public void UpdateFace( TexturePath path )
		{
			// Both updates do nothing when their widget is unassigned.
			if( Face )
				UIWidgetExtension.SetTexture( Face, path);
		}

		public void UpdateTier( Color color )
		{
			if( Tier ) Tier.sprite.color = color;
		}
		#endregion
    }
}
