/*
 * Keeps the UITexture's transform scale equal to its current texture's pixel size, and re-scales
 * only when the texture width differs from the last width it used.
 */
using UnityEngine;

public class GroupObjectThemeResize : MonoBehaviour
{
	public UITexture textureImage = null;
	Vector2 _tempVector = new Vector2(240, 38);
	Transform _tran;
	
	void OnEnable()
	{
		textureImage = GetComponent<UITexture>();
		_tran = textureImage.transform;
	}
	
	void Update()
	{
		if (textureImage.mainTexture != null && _tempVector.x != textureImage.mainTexture.width)
		{
			_tran.localScale = new Vector3(textureImage.mainTexture.width, textureImage.mainTexture.height,1.0f);
			_tempVector = new Vector2(textureImage.mainTexture.width, textureImage.mainTexture.height);
		}
	}
	
	void OnDestroy()
	{
		textureImage = null;
	}
}
