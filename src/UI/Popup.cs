/*
 * A UI controller that UIManager stacks as a popup, giving it a unique ID and its prefab type.
 */
namespace UI
{
    public class Popup : UIControler
    {
        public class PopupParameter : UIParameter
        {
        }

        internal string popupType;

        public int ID { get; internal set; }

        public virtual string Type
        {
            get { return popupType; }
        }
    }
}
