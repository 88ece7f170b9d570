/*
 * Scales the object uniformly to fit a 16:9 design on narrower screens: scale is screen ratio
 * divided by 16/9, capped at 1, so 4:3 gives 1.333 / 1.778 = 0.75, which TargetScale then exposes.
 */
using UnityEngine;

public class DesignResolution : MonoBehaviour
{
	private const float DEFAULT_DESIGN_RATIO = 16.0f / 9;
	float m_DesignResolutionRatio = DEFAULT_DESIGN_RATIO;
    private float _targetScale;

	public float TargetScale
	{
		get { return _targetScale; }
	}

	void Awake()
	{
		AdjustResolution();
	}

	private void AdjustResolution()
	{
		float ratio = Screen.width * 1.0f / Screen.height;
		float targetRato = ratio / m_DesignResolutionRatio;

		if (ratio >= m_DesignResolutionRatio)
		{
			targetRato = 1f;
		}

		if (targetRato != transform.localScale.x || targetRato != transform.localScale.y)
		{
			gameObject.transform.localScale = new Vector3(targetRato, targetRato, targetRato);
		}
        this._targetScale = targetRato;
	}
}
