/*
 * Store tile for a special offer, separate from StoreItem. It holds one reusable Param that
 * callers fetch with GetParam, fill, and pass to Refresh, which loads the image and writes the
 * price texts.
 */
using com.quaretra.project.app.control;
using com.quaretra.project.app.view.based;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.Cdn.ENUM;
using Ext.Unity3D.ENUM;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
    public class SpecialStoreItem : View
    {
        public class Param : IDisposable
        {
            public WWWFile.DownloadPath imagePath;
            public string price;
            public string priceSymbol;

            public void Dispose()
            {
                imagePath = null;
                price = null;
                priceSymbol = null;
            }
        }

        /// <summary>
        /// Creates the buffer once and clears it on each later call, so every caller gets an
        /// emptied object, and a second call wipes the values set after the first.
        /// </summary>
        public Param GetParam()
        {
            if (paramBuffer == null)
                return paramBuffer = new Param();

            paramBuffer.Dispose();
            return paramBuffer;
        }

        public void Refresh(Param p)
        {
            WWWManaged.SetCdnTexture(image, p.imagePath);
            price.text = p.price;
            // The symbol label is optional; the image and the price label are used directly.
            if (priceSymbol != null)
            {
                priceSymbol.text = p.priceSymbol;
            }
        }

        public enum EVENT { Detail };

        //---------------------------------------------------------------
        #region - Inspector -
        [SerializeField] RawImage image;
        [SerializeField] Text price;
        [SerializeField] Text priceSymbol;
        #endregion
        //---------------------------------------------------------------
        public void OnClick(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Detail, go);
        }

        protected Param paramBuffer;
    }
}
