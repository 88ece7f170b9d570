/*
 * Data for one tiny assistant task: its type, two string parameters, a long extra value and a UI
 * parameter.
 */
using UI;

namespace Data
{
    public class TinyAssistantData
    {
        public TinyAssistantProxy.AssistantType Type;
        public string Param1;
        public string Param2;
        public long ExtraData;
        public UIControler.UIParameter UIParameter;
    }
}
