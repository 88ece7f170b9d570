// Stand-in for the 7-Zip LZMA SDK's decoder (SevenZip.Compression.LZMA.Decoder): hands the work on to
// SharpCompress's LZMA decoder.
using System.IO;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        readonly SharpCompress.Compressors.LZMA.Decoder decoder = new SharpCompress.Compressors.LZMA.Decoder();

        public void SetDecoderProperties(byte[] properties)
        {
            decoder.SetDecoderProperties(properties);
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            decoder.Code(inStream, outStream, inSize, outSize, null);
        }
    }
}
