public class QuestResearchPresent : BasePresent
{
}
