public class WishBasePresent : UseStatsPresent
{
}
