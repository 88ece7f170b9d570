/*
 * Draws one side of an NPC dialog: the name, the text, an optional sound, and either a Spine
 * character or a static texture.
 */
using UnityEngine;


public class NpcDialogItemRenderer : MonoBehaviour 
{
	public UILabel name;
	public UILabel content;

	public UITexture image;
	public UITexture npcImage;
	public SpineGenerator spineGenerator;


	private NpcDialogProxy.NpcDialogData _data;
	public void SetData(NpcDialogProxy.NpcDialogData data)
	{
		LoadImage(data);
		LoadTexture (data);
		name.text = data.name;
		content.text = data.content;
		if (!string.IsNullOrEmpty(data.audio))
		{
			AudioManager.Instance.PlaySound (data.audio, false);
		}
	}

	private void LoadImage(NpcDialogProxy.NpcDialogData data)
	{
		// The Spine model reloads only when the prefab name differs from the last shown line, so
		// consecutive lines from the same character keep the loaded model.
		if (_data == null || _data.prefab != data.prefab)
		{
			_data = data;

			Clear ();
			if(!string.IsNullOrEmpty(data.prefab) && !data.isUsedInDrgonKnight)
			{
				spineGenerator.spineobjectpath = data.PrefabPath;
				spineGenerator.StartLoad();
			}
		}
	}

	private void LoadTexture(NpcDialogProxy.NpcDialogData data)
	{
		// Dragon knight lines use a texture instead of Spine, so the two loaders act on opposite
		// values of isUsedInDrgonKnight.
		if (data != null && !string.IsNullOrEmpty (data.image) && data.isUsedInDrgonKnight)
		{
			if (null != npcImage)
			{
				BuilderFactory.Instance.HandyBuild(npcImage, data.ImagePath, null, true, false, string.Empty);
			}
		}
	}

	private void Clear()
	{

	}

	public void Dispose()
	{
		Clear ();
	}
}
