using UnityEngine;

/// <summary>
/// UINumber with textures: NumberTextures[0] is the ones digit; SetCache gives the ten digit
/// textures (index = digit). Digits past the number's length are hidden.
/// </summary>
public class UINumberTexture : MonoBehaviour
{
	public UITexture[] NumberTextures = new UITexture[0];
	FastArray<Texture2D> Cache;
	uint value_;

	public void SetCache(FastArray<Texture2D> cache)
	{
		Cache = cache;
		Value = value_;
	}

	public uint Value
	{
		get { return value_; }
		set
		{
			value_ = value;
			uint rest = value;
			for (int i = 0; i < NumberTextures.Length; ++i)
			{
				UITexture t = NumberTextures[i];
				bool visible = 0 == i || 0 < rest;
				t.gameObject.SetActive(visible);
				if (visible && null != Cache && (int)(rest % 10) < Cache.Count) t.mainTexture = Cache[(int)(rest % 10)];
				rest /= 10;
			}
		}
	}
}
