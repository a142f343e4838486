/*
 * Diamond store item whose only addition to StoreItem is a price symbol string, carried in its
 * Param and copied to a label on refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.ENUM;

using com.quaretra.project.app.control;
using com.quaretra.project.app.data;
using com.quaretra.project.app.model;
using com.quaretra.project.app.view.based;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.network;

namespace com.quaretra.project.app.view.sub
{
    public class DiamondStoreItem : StoreItem
    {
        public new class Param : StoreItem.Param
        {
            public string priceSymbol;

            public override void Dispose()
            {
                base.Dispose();
                priceSymbol = null;
            }
        }

        protected override void OnRefresh()
        {
            var param = paramBuffer as Param;

            // The label is optional; without it the symbol in the param is ignored.
            if (priceSymbol != null)
            {
                priceSymbol.text = param.priceSymbol;
            }
        }

        [SerializeField] Text priceSymbol;
    }
}
