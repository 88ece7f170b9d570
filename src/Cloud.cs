using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Covers the screen with clouds while the scene behind them changes.
/// </summary>
public class Cloud : MonoBehaviour
{
    public float coverTime = 0.5f;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void CoverCloud(Action onCovered = null)
    {
        gameObject.SetActive(true);
        StartCoroutine(Cover(onCovered));
    }

    private IEnumerator Cover(Action onCovered)
    {
        yield return new WaitForSeconds(coverTime);
        if (onCovered != null)
        {
            onCovered();
        }
        yield return new WaitForSeconds(coverTime);
        gameObject.SetActive(false);
    }
}
