// Stand-in for the publisher SDK's settings: the environment the SDK was set up for. There is no
// publisher backend here, so it is the sandbox.
namespace Funplus.Internal
{
    public static class FunplusSettings
    {
        public static string Environment = "sandbox";
    }
}
