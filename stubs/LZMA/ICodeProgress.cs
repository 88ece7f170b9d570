// Stand-in for the 7-Zip LZMA SDK's progress callback (SevenZip.ICodeProgress).
namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}
