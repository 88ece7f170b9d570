// Stand-in for the publisher SDK's entry object: its environment (that of FunplusSettings) and the game
// language the game tells it, which it holds.
using UnityEngine;

namespace Funplus
{
    public class FunplusSdk
    {
        static FunplusSdk instance;

        public static FunplusSdk Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FunplusSdk();
                }
                return instance;
            }
        }

        public string Environment
        {
            get { return Internal.FunplusSettings.Environment; }
        }

        public FunplusLanguage GameLanguage { get; private set; }

        public void setGameLanguage(FunplusLanguage language)
        {
            GameLanguage = language;
            Debug.Log("[FunplusSdk] game language " + language);
        }
    }
}
