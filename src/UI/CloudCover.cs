using System;
using System.Collections;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Clouds drawn over the screen while the game changes scenes: the change runs once the screen is
    /// covered, and the clouds part after it.
    /// </summary>
    public class CloudCover : MonoBehaviour
    {
        public float coverTime = 0.5f;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void CoverCloud(Action onCovered = null)
        {
            gameObject.SetActive(true);
            StartCoroutine(Cover(onCovered));
        }

        public void PokeCloud(Action onPoked)
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
            if (onPoked != null)
            {
                onPoked();
            }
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
}
