/*
 * On iPhone X family and AndroidX devices, and never in the editor, sets the panel to constrain
 * without clipping. Its clip region is as tall as the root's manual height and as wide as that
 * height times a factor chosen by type and device. SAVE_AREA also shrinks the object by
 * IPHONE_X_SAVE_RASIO and lifts it. This runs in Start and on every OnEnable.
 */
using UI;
using UnityEngine;
using GameObject = UnityEngine.GameObject;


[RequireComponent(typeof(UIPanel))]
public class FixedUIRect : MonoBehaviour
{
	public enum SAVE_AREA
	{
		FULL_SCREEN,
		SAVE_AREA_WITH_BOTTOM,
		SAVE_AREA
	}

	public SAVE_AREA type = SAVE_AREA.FULL_SCREEN;

	UIPanel panel;

	public float IPHONE_X_SAVE_RASIO = 0.965f;
	void OnEnable()
	{
		FixClipRegion();
	}
	
	void Start()
	{
		FixClipRegion();
	}

	void FixClipRegion()
	{
		if (Application.isEditor)
		{
			return;
		}

		panel = GetComponent<UIPanel>();
		
		if (panel != null && panel.root != null)
		{
			if (NativeManager.inst.IsIPHONEXFamily() || NativeManager.inst.IsAndroidX())
			{
				panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
				if (type == SAVE_AREA.SAVE_AREA_WITH_BOTTOM)
				{
					if (NativeManager.inst.IsAndroidX())
					{
						panel.baseClipRegion = new Vector4(0, 0, panel.root.manualHeight * 1.9573333f,
							panel.root.manualHeight);
					}
					else if (NativeManager.inst.IsIPHONEXFamily())
					{
						panel.baseClipRegion = new Vector4(0, 0, panel.root.manualHeight * 2.0186667f,
							panel.root.manualHeight);
					}
		
				}
				else if (type == SAVE_AREA.SAVE_AREA)
				{
					panel.baseClipRegion = new Vector4(0, 0, panel.root.manualHeight * 2.0933332f,
						panel.root.manualHeight);
					// With manualHeight 750 and ratio 0.965 the lift is 0.035 * 750 / 2 = 13.125.
					float height = (1f - IPHONE_X_SAVE_RASIO) * panel.root.manualHeight / 2;
					this.gameObject.transform.localPosition = new Vector3(0,height);
					this.gameObject.transform.localScale = IPHONE_X_SAVE_RASIO * Vector3.one;
				}
				else
				{
					panel.baseClipRegion = new Vector4(0, 0, panel.root.manualHeight * 2.1653333f,
						panel.root.manualHeight);
				}
			}
		}
	}
}
