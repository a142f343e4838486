/*
 * An empty class whose only member is a constructor that takes no arguments and does nothing.
 */
using UnityEngine;

namespace Assets.SuperStar.Application.Control.Contents.AssetWrapper {
  class BadNicknameControl
  {
    public BadNicknameControl()
    {

    }
  }
}
