/*
 * Reward slot that loads a CDN texture into its raw image; a null path leaves the current texture
 * in place.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.Cdn.ENUM;

namespace com.quaretra.project.app.view.sub
{
    public class MaterialCardRewardItem : View
    {
        [SerializeField] RawImage image;

        public void Refresh(WWWFile.DownloadPath path)
        {
            if (path == null) return;
            WWWManaged.SetCdnTexture(image, path);
        }
    }
}
