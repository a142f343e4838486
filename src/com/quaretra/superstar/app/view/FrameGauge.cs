using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    /**
     * コマ送りゲージの基底 (UIFrameAnimationGauge がこれを継承; IngameLoadingView が as で参照)
     */
    public abstract class FrameGauge : MonoBehaviour
    {
    }
}
