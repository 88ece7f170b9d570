// Stand-in for the publisher's chat translation service client (NLPTrans): there is no translation
// service here; a reported correction is logged and accepted at once.
using System;
using UnityEngine;

namespace NLPTrans
{
    public class NLPUtils
    {
        static NLPUtils instance;

        public static NLPUtils Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NLPUtils();
                }
                return instance;
            }
        }

        public void ReportTranslateAsyc(string targetText, string sourceText, string targetLanguage, string sourceLanguage, string uid, Action<bool> callback)
        {
            Debug.Log("[NLPTrans] correction by " + uid + ": \"" + sourceText + "\" (" + sourceLanguage + ") -> \"" + targetText + "\" (" + targetLanguage + ")");
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
