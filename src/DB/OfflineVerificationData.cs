/*
 * Holds one player's verification record. Decode copies the five fields from a Hashtable using the
 * Params key names. Input that is not a Hashtable leaves every field as it was.
 */
using System.Collections;

namespace DB
{
    public class OfflineVerificationData : BaseData
    {
        public class Params
        {
            public const string KEY = "suspect";
            public const string UID = "uid";
            public const string TYPE = "type";
            public const string CTIME = "ctime";
			public const string QID = "qid";
			public const string CSC = "csc";
        }

		/// <summary>
		/// OfflineVerificationPayload reads type, where 1 opens the picture popup and 2 the phone
		/// popup. The picture popup uses qid to name its image, and the phone popup shows csc after
		/// a "+".
		/// </summary>
		public long uid;
		public long type;
		public long ctime;
		public string qid;
		public string csc;

		public void Decode(object data)
		{
			Hashtable hashtable = data as Hashtable;
			if (hashtable == null)
			{
				return;
			}
			DatabaseTools.UpdateData(hashtable, Params.UID, ref uid);
			DatabaseTools.UpdateData(hashtable, Params.TYPE, ref type);
			DatabaseTools.UpdateData(hashtable, Params.CTIME, ref ctime);
			DatabaseTools.UpdateData(hashtable, Params.QID, ref qid);
			DatabaseTools.UpdateData(hashtable, Params.CSC, ref csc);
		}
    }
}
