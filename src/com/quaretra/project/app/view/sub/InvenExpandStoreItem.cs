/*
 * Inventory-expansion store item that shows either the normal price block or, at the cap, a
 * max-price label with its own text.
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
    public class InvenExpandStoreItem : StoreItem
    {
        [SerializeField] GameObject objPrice;
        [SerializeField] GameObject objPriceMax;
        [SerializeField] Text textPriceMax;

        protected override void OnRefresh()
        {
            var p = paramBuffer as Param;

            objPrice.SetActive(false);
            objPriceMax.SetActive(false);

            // At the cap the item's button is disabled too; it is looked up two levels up, so the
            // item must sit under a parent whose parent carries a Button.
            if (p.isPriceMax)
            {
                objPriceMax.SetActive(true);
                textPriceMax.text = p.priceMax;

                transform.parent.parent.GetComponent<Button>().interactable = false;
            }
            else
            {
                objPrice.SetActive(true);                
            }
        }

        public new class Param : StoreItem.Param
        {
            public bool isPriceMax;
            public string priceMax;

            /// <summary>
            /// Resets the cap fields after the base reset, so a reused param defaults to the normal
            /// price block.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                
                isPriceMax = false;
                priceMax = null;
            }
        }
    }
}
