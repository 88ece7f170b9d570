/*
 * Collects the OpeningTroopController components under this object at Start, and DeadAll disables
 * and hides all of them. DeadAll needs Start to have run first, because the list is created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpeningTroopGroupController : MonoBehaviour
{
	private List<OpeningTroopController> _soilders;

	private void Start()
	{
		_soilders = new List<OpeningTroopController>();
		OpeningTroopController[] componentsInChildren = GetComponentsInChildren<OpeningTroopController>();
		foreach (OpeningTroopController item in componentsInChildren)
		{
			_soilders.Add(item);
		}
	}

	public void DeadAll()
	{
		foreach (OpeningTroopController soilder in _soilders)
		{
			soilder.enabled = false;
			soilder.ToDie();
		}
	}

	public void StartAttack()
	{
	}
}
