namespace ElvoTor.Tests
{
    using ElvoTor.CLIQApi.Utils;
    using Xunit;

    public class CLIQApiTests
    {
        [Fact]
        public void BitUtilsReadAndWriteBitsMostSignificantFirst()
        {
            var bitUtils = new CLIQAPIBitUtils();
            var bytes = new byte[] { 0x00, 0x20 };

            Assert.True(bitUtils.GetBitArray(bytes, 10));
            Assert.False(bitUtils.GetBitArray(bytes, 2));

            bitUtils.SetBitArray(ref bytes, 0, true);
            bitUtils.SetBitArray(ref bytes, 10, false);
            Assert.Equal(new byte[] { 0x80, 0x00 }, bytes);

            var destination = new byte[1];
            bitUtils.CopyBitArray(ref destination, 7, new byte[] { 0x80 }, 0);
            Assert.Equal(0x01, destination[0]);
        }
    }
}
