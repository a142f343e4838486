/*
 * Shows one card pack sprite with an optional reflection, which Awake hides and Refresh can switch
 * on.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    public class CardPackObject : View
    {
        public UICache Base;
        public UICache Pack; // 카드팩 자체
        public UICache Reflection; // 광택 : 초기는 비활성

        private void Awake()
        {
            if (null != Reflection && null != Reflection.gameObject)
            {
                Reflection.gameObject.SetActive(false);
            }
        }

        public void Refresh(int packSpriteIndex, bool isReflection)
        {
            // The sprite name comes from the index, so 3 gives cardpack_3. Refresh never turns the
            // reflection back off.
            Pack.sprite.spriteName = string.Format("cardpack_{0}", packSpriteIndex);

            // and check if use reflection
            if (isReflection && null != Reflection && null != Reflection.gameObject)
            {
                Reflection.gameObject.SetActive(true);
            }
        }
    }
}
