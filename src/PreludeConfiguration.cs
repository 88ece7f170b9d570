/*
 * Data model for the prelude dialog: ready holds the opening lines, and stages holds one dialog
 * list per stage, with optional audio.
 */
using System.Collections.Generic;

public class PreludeConfiguration
{
	public class PreludeDialogItemData
	{
		public string content = string.Empty;

		public string name = string.Empty;

		public string prefab = string.Empty;

		/// <summary>
		/// PreludeDialogPopup keys its left renderer on 1 and its right renderer on -1.
		/// </summary>
		public long direction = 1L;

		public string sfx = string.Empty;
	}

	public class PreludeStageData
	{
		public List<PreludeDialogItemData> dialogs;

		public string audio = string.Empty;
	}

	public List<PreludeStageData> stages;

	public List<PreludeDialogItemData> ready;

	public List<PreludeDialogItemData> GetReadyDialogs()
	{
		return ready;
	}

	public List<PreludeDialogItemData> GetCurrentDialogs(int index)
	{
		// Returns null when there is no list or the index is past the end; a negative index
		// throws.
		if (stages != null && stages.Count > index)
		{
			return stages[index].dialogs;
		}
		return null;
	}
}
