/*
 * Keeps the value plus a random offset from 0 to 999, redrawn on each set and subtracted on read.
 */
using UnityEngine;

	public class SecureInt {
		int mValue;
		int mSeed;
		public int val {
			get { 
				return mValue - mSeed;
			}

			set { 
				mSeed = Random.Range(0, 1000);
				mValue = value + mSeed;
			}
		}

}
