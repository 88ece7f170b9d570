/*
 * Builds and hands out a queue of dialog lines from a lazily created singleton. Each Setup variant
 * clears the queue and enqueues one NpcDialogData per source entry. The sources are NPC dialog
 * config rows, localization keys with fixed speaker data, or prelude configuration. Next dequeues
 * lines in the order they were added and returns null once the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NpcDialogProxy
{
	private static NpcDialogProxy _instance;
	public class NpcDialogData
	{
		public string name;
		public string imagePath;
		public bool isUsedInDrgonKnight = false;
		/// <summary>
		/// 1 means the left side and -1 the right; config rows map NpcPosition "left" to 1 and any
		/// other value to -1.
		/// </summary>
		public long direction = 1;
		public string image = string.Empty;
		public string audio = string.Empty;
		public string prefab = string.Empty;
		public string content = string.Empty;

		public string AudioPath
		{
			get
			{
				return audio;
			}
		}
		public string ImagePath
		{
			get
			{
				// Concatenated as is, so imagePath must end with a separator, e.g.
				// "Texture/STATIC_TEXTURE/" + "x" gives "Texture/STATIC_TEXTURE/x".
				return imagePath + image;
			}
		}
		public string PrefabPath
		{
			get
			{
				return "Prefab/Spine/" + prefab;
			}
		}
	}

	Queue<NpcDialogData> _dilags = new Queue<NpcDialogData>();
	public static NpcDialogProxy Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new NpcDialogProxy();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Ids with no config entry are skipped. A one-argument call resolves to this overload rather
	/// than the one with the optional flag, so imagePath stays null here.
	/// </summary>
	public void Setup(List<long> dilagIds)
	{
		_dilags.Clear();
		for(int i = 0 ; i <  dilagIds.Count; i++)
		{
			var id = dilagIds[i];
			NpcDialogInfo info = ConfigManager.inst.DB_NpcDialog.GetData(id);
			if(info != null)
			{
				NpcDialogData dialog = new NpcDialogData();
				dialog.name = info.LocalName;
				dialog.image = info.Image;
				dialog.prefab = info.Pefab;
				dialog.isUsedInDrgonKnight = false;
				dialog.content = info.LocalDialogue;
				dialog.direction = info.NpcPosition == "left" ? 1 : -1;
				_dilags.Enqueue(dialog);
			}
		}
	}


	/// <summary>
	/// In dragon knight mode the speaker name is left empty, and the image folder is chosen from
	/// the image name.
	/// </summary>
	public void Setup(List<long> dilagIds , bool isUsedInDrgonKnight = false)
	{
		_dilags.Clear();
		for(int i = 0 ; i <  dilagIds.Count; i++)
		{
			var id = dilagIds[i];
			NpcDialogInfo info = ConfigManager.inst.DB_NpcDialog.GetData(id);
			if(info != null)
			{
				NpcDialogData dialog = new NpcDialogData();
                string name = string.Empty;
                if(!isUsedInDrgonKnight)
                {
                    name = info.LocalName;
                }
				dialog.name = name;
				dialog.image = info.Image;
				dialog.isUsedInDrgonKnight = isUsedInDrgonKnight;
				dialog.imagePath = GetImageDirPath(info.Image);
				dialog.prefab = info.Pefab;
				dialog.content = info.LocalDialogue;
				dialog.direction = info.NpcPosition == "left" ? 1 : -1;
				_dilags.Enqueue(dialog);
			}
		}
	}

	/// <summary>
	/// Each string is a localization key for the text; the speaker, image and prefab are fixed and
	/// every line shows on the left.
	/// </summary>
	public void Setup(List<string> dilagIds)
	{
		_dilags.Clear ();
		for (int i = 0; i < dilagIds.Count; i++)
		{
			string id = dilagIds [i];
			NpcDialogData dialog = new NpcDialogData ();
			dialog.name = Utils.XLAT ("npc_merlin_assistant_name");
			dialog.image = "Quest_NPC";
			dialog.imagePath = "Texture/GUI_Textures/";
			dialog.prefab = "npc_female";
			dialog.isUsedInDrgonKnight = false;
			dialog.content = Utils.XLAT (id);
			dialog.direction = 1;
			_dilags.Enqueue (dialog);
		}
	}

	/// <summary>
	/// Prelude entries set the direction and sound directly and leave the image empty.
	/// </summary>
	public void SetUpByPrelude(List<PreludeConfiguration.PreludeDialogItemData> preludeDialogs)
	{
		_dilags.Clear ();
		for (int i = 0; i < preludeDialogs.Count; i++)
		{
			string id = preludeDialogs [i].content;
			NpcDialogData dialog = new NpcDialogData ();
			dialog.name = Utils.XLAT (preludeDialogs[i].name);
			dialog.prefab = preludeDialogs [i].prefab;
			dialog.isUsedInDrgonKnight = false;
			dialog.content = Utils.XLAT (id);
			dialog.audio = preludeDialogs [i].sfx;
			dialog.direction = preludeDialogs [i].direction;
			_dilags.Enqueue (dialog);
		}
	}

    /// <summary>
    /// Image names containing "npc" (case-sensitive) load from the static texture folder and all
    /// others from the monster folder; a null name gives an empty path.
    /// </summary>
    private string GetImageDirPath(string image)
    {
        if(image != null)
        {
            if(image.Contains("npc"))
            {
                return "Texture/STATIC_TEXTURE/";
            }else
            {
                return "Texture/DragonKnight/Monster2D/";
            }
        }
        return string.Empty;
    }



	public bool HasNext()
	{
		return _dilags.Count > 0;
	}


	public NpcDialogData Next()
	{
		if(HasNext())
		{
			return _dilags.Dequeue();
		}
		return null;
	}
}
