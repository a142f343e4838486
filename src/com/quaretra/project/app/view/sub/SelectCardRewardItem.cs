/*
 * Reward slot that loads a CDN texture into its exposed raw image, passing explicit extra
 * arguments, and ignores a null path.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.Cdn.ENUM;

namespace com.quaretra.project.app.view.sub
{
    public class SelectCardRewardItem : View
    {
        [SerializeField] RawImage image;
        public RawImage Image { get { return image; } }

        public void Refresh(WWWFile.DownloadPath path)
        {
            if (path == null) return;
            WWWManaged.SetCdnTexture(image, path, null, null, false);
        }
    }
}
