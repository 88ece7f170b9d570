public class QuestTrainPresent : BasePresent
{
}
