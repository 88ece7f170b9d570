/*
 * Recolours NGUI sprites, textures, 2D sprites and SpriteRenderers under a GameObject, and sets
 * the "_Grey" int on skinned mesh materials. Grey uses a fixed colour and _Grey 1, Custom uses a
 * given colour, and Normal uses white and _Grey 0. SetGrey picks Grey or Normal from a flag.
 */
using UnityEngine;

public class GreyUtility
{
	public static void Grey(GameObject obj)
	{
		// When Shader.globalMaximumLOD is 100 or lower nothing changes; Normal has no such check,
		// so it still resets to white.
		if ( Shader.globalMaximumLOD <= 100)
			return;
		
		// GetComponentsInChildren includes obj itself and skips inactive children, so objects
		// activated later keep their colour.
		UISprite[] uiSprite = obj.GetComponentsInChildren<UISprite>();
		foreach (var child in uiSprite)
		{
			child.color = new Color(0f,0f,1f,1f);
		}

		UITexture[] uiTexture = obj.GetComponentsInChildren<UITexture>();
		foreach (var child in uiTexture)
		{
			child.color = new Color(0f,0f,1f,1f);
		}

		UI2DSprite[] ui2DSprite = obj.GetComponentsInChildren<UI2DSprite>();
		foreach (var child in ui2DSprite)
		{
			child.color = new Color(0,0f,1f,1f);
		}

		SpriteRenderer[] spriteRenderers = obj.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0, maxi = spriteRenderers.Length; i < maxi; i++)
		{
		    spriteRenderers[i].color = new Color(0f,0f,1f,1f);
		}

		SkinnedMeshRenderer[] skinMeshRenderer = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var child in skinMeshRenderer)
		{
			// Reading .material gives each renderer its own material instance, so only these
			// renderers get _Grey.
			child.material.SetInt("_Grey", 1);
		}
	}

	/// <summary>
	/// Same as Grey but with the caller's colour; SpriteRenderers are left untouched.
	/// </summary>
	public static void Custom(GameObject obj,Color color)
	{
		if ( Shader.globalMaximumLOD <= 100)
			return;
		
		UISprite[] uiSprite = obj.GetComponentsInChildren<UISprite>();
		foreach (var child in uiSprite)
		{
			child.color = color;
		}

		UITexture[] uiTexture = obj.GetComponentsInChildren<UITexture>();
		foreach (var child in uiTexture)
		{
			child.color = color;
		}

		UI2DSprite[] ui2DSprite = obj.GetComponentsInChildren<UI2DSprite>();
		foreach (var child in ui2DSprite)
		{
			child.color = color;
		}

		SkinnedMeshRenderer[] skinMeshRenderer = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var child in skinMeshRenderer)
		{
			child.material.SetInt("_Grey", 1);
		}
	}

	/// <summary>
	/// Colours set before Grey are not remembered; every widget ends up white.
	/// </summary>
	public static void Normal(GameObject obj)
	{
		UISprite[] uiSprite = obj.GetComponentsInChildren<UISprite>();
		foreach (var child in uiSprite)
		{
			child.color = Color.white;
		}
		UITexture[] uiTexture = obj.GetComponentsInChildren<UITexture>();
		foreach (var child in uiTexture)
		{
			child.color = Color.white;
		}
		UI2DSprite[] ui2DSprite = obj.GetComponentsInChildren<UI2DSprite>();
		foreach (var child in ui2DSprite)
		{
			child.color = Color.white;
		}

		SpriteRenderer[] spriteRenderers = obj.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0, maxi = spriteRenderers.Length; i < maxi; i++)
		{
		    spriteRenderers[i].color = Color.white;
		}

		SkinnedMeshRenderer[] skinMeshRenderer = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (var child in skinMeshRenderer)
		{
			child.material.SetInt("_Grey", 0);
		}
	}

	public static void SetGrey(GameObject go,bool grey)
	{
		if(grey)
		{
			Grey(go);
		}
		else
		{
			Normal(go);
		}
	}
}
