/*
 * Shows a note count as a number and a texture label. As an IWaitable it reports done unless the
 * object is alive and active and its Text texture is still disabled.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view {

/// <summary>
/// ノーツカウント
/// </summary>
public class NoteCount : View, IWaitable {

    /// <summary>
    /// 数字
    /// </summary>
    public UINumber Numbers;

    /// <summary>
    /// テキスト
    /// </summary>
    public UITexture Text;

    public void Refresh(bool isBest, int value, TexturePath path)
    {
        Numbers.Value = (uint)value;
        Text.SetTexture(path);
    }
    
    public bool IsDone
    {
        get
        {
            if( this && gameObject && gameObject.activeSelf && !Text.enabled )
            {
                return false;
            }

            return true;
        }
    }
}

}
