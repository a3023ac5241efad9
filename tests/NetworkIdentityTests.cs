/*
 * Checks NetworkIdentity's address rules. IsValidMacAddress must accept exactly twelve hex digits
 * in either case and refuse separators, a trailing newline, a wrong length, a non-hex character,
 * two reserved values, empty and null. GetMacAddress must give either an empty string or an
 * address that passes that check.
 */
using Xunit;

namespace hwp_merge.Tests
{
    public class NetworkIdentityTests
    {
        [Fact]
        public void AcceptsTwelveHexDigitsOnly()
        {
            Assert.True(NetworkIdentity.IsValidMacAddress("0A1B2C3D4E5F"));
            Assert.True(NetworkIdentity.IsValidMacAddress("0a1b2c3d4e5f"));
            Assert.False(NetworkIdentity.IsValidMacAddress("0A-1B-2C-3D-4E-5F"));
            Assert.False(NetworkIdentity.IsValidMacAddress("0A:1B:2C:3D:4E:5F"));
            Assert.False(NetworkIdentity.IsValidMacAddress("0A1B2C3D4E5F\n"));
            Assert.False(NetworkIdentity.IsValidMacAddress("0A1B2C3D4E5"));
            Assert.False(NetworkIdentity.IsValidMacAddress("0A1B2C3D4E5G"));
            Assert.False(NetworkIdentity.IsValidMacAddress("000000000000"));
            Assert.False(NetworkIdentity.IsValidMacAddress("ffffffffffff"));
            Assert.False(NetworkIdentity.IsValidMacAddress(""));
            Assert.False(NetworkIdentity.IsValidMacAddress(null));
        }

        [Fact]
        public void GivesAValidAddressOrNone()
        {
            string address = NetworkIdentity.GetMacAddress();
            // The address is the assertion message, so a failing run shows what was found.
            Assert.True(address == string.Empty || NetworkIdentity.IsValidMacAddress(address), address);
        }
    }
}
