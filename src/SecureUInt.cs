/*
 * Same scheme with UInt32. Under C#'s default unchecked arithmetic the addition may wrap and the
 * subtraction undoes it, so values near UInt32.MaxValue read back intact.
 */
using UnityEngine;
using System;

	public class SecureUInt {
		UInt32 mValue;
		int mSeed;
    public UInt32 val
    {
        get
        {
            return mValue - (UInt32)mSeed;
        }

        set
        {
            mSeed = UnityEngine.Random.Range(0, 1000);
            mValue = value + (UInt32)mSeed;
        }
    }

}
