public class QuestResourcePresent : BasePresent
{
}
