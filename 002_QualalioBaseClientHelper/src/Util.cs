namespace Qualalio.BaseClient.Helper
{
    class Util
    {
        public int PaddedSize(int originalSize, int blockSize)
        {
            return ((originalSize / blockSize) + 1) * blockSize;
        }
    }
}
