public class QuestPVPPresent : BasePresent
{
}
