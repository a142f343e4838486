/*
 * Store item for a card pack: OnRefresh reads the buffered parameters held by the base StoreItem
 * and shows either the normal or the premium pack view, passing it the pack index and the
 * reflection flag.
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
    public class CardPackStoreItem : StoreItem
    {
        public override StoreItem.Param GetParam() { return base.GetParam(); }

        //---------------------------------------------------------------
        #region - Inspector -
        [SerializeField] CardPackView normalPack;
        [SerializeField] CardPackView premiumPack;
        #endregion
        //---------------------------------------------------------------

        protected override void OnRefresh()
        {
            // The buffer must hold this class's Param; any other type makes p null and the next
            // access throws.
            var p = paramBuffer as Param;

            // Both are hidden first so exactly one remains active after the branch.
            normalPack.gameObject.SetActive(false);
            premiumPack.gameObject.SetActive(false);

            if (p.isNormal)
            {
                normalPack.gameObject.SetActive(true);
                normalPack.Refresh(p.packIndex, p.isReflection);
            }
            else
            {
                premiumPack.gameObject.SetActive(true);
                premiumPack.Refresh(p.packIndex, p.isReflection);
            }

        }

        public new class Param : StoreItem.Param
        {
            public bool isNormal;
            public int packIndex;
            public bool isReflection;

            /// <summary>
            /// Clears the subclass fields after the base reset, so a reused param starts with
            /// isNormal false, which selects the premium branch, and packIndex -1.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                isNormal = false;
                isReflection = false;
                packIndex = -1;
            }
        }
    }
}
