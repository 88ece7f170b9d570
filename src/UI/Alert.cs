/*
 * Static helpers that show the shared CommonBlocker as an error panel. Because displayType is
 * assigned after type in the initializer, it replaces the error default of 6. Show(description)
 * uses 8 and fills only the description. Show(description, title) uses 12 and also fills the error
 * title label. The header stays "Error" in both cases because bit 1 is clear.
 */
using UnityEngine;

namespace UI
{
    public class Alert
    {
        public static bool Show(string description)
        {
            UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter()
            {
                type = CommonBlocker.CommonBlockerType.error,
                displayType = CommonBlocker.PanelChangeType.errorWarningDescription,
                descriptionText = description
            });
        
            return true;
        }

        public static bool Show(string description, string title)
        {
            UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter()
            {
                type = CommonBlocker.CommonBlockerType.error,
                displayType = CommonBlocker.PanelChangeType.errorWarningDescription | CommonBlocker.PanelChangeType.errorWarningTitle,
                descriptionText = description,
                errorTitleText = title
            });
        
            return true;
        }
    }
}
