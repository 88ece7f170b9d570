/*
 * The base for overlay blockers that UIManager keeps by name and reuses.
 */
namespace UI
{
    public class SystemBlocker : UIControler
    {
        public class SystemBlockerParameter : UIParameter
        {
        }
    }
}
