public class WishBasePresent : BasePresent
{
}
