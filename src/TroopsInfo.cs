/*
 * Holds the march shown by a troops view and mirrors its march id and owner id into serialized
 * fields. Clearing the march, including through Dispose, sets both ids to 0 rather than the
 * initial -1.
 */
using UnityEngine;

public class TroopsInfo : MonoBehaviour
{
	public MarchViewControler troopsView;

	private DB.MarchData _marchData;

	[SerializeField]
	public long marchIdShowed = -1L;

	[SerializeField]
	public long ownerIdShowed = -1L;

	public DB.MarchData marchData
	{
		get
		{
			return _marchData;
		}
		set
		{
			_marchData = value;
			if (_marchData != null)
			{
				marchIdShowed = _marchData.marchId;
				ownerIdShowed = _marchData.ownerUid;
			}
			else
			{
				marchIdShowed = 0L;
				ownerIdShowed = 0L;
			}
		}
	}

	public void Dispose()
	{
		marchData = null;
	}
}
