/*
 * Checks that both card types validate with the seed's settings. Deleting the terminal key fails
 * only the PAYTMEDC check, and deleting the merchant key as well fails the default check.
 */
using Xunit;

namespace Paytm.Tests
{
    public class CredentialTests : DatabaseTest
    {
        [Fact]
        public void StoredCredentialsAreDecryptedAndCheckedPerCardType()
        {
            Assert.Equal("", new GenerateQR().Validata());
            Assert.Equal("", new GenerateQR().Validata("PAYTMEDC"));

            Execute("DELETE FROM SysDefault WHERE SysDefKey = @p0", "AB12/07TIDKey");
            GenerateQR noTID = new GenerateQR();
            Assert.Equal("InCred", noTID.Validata("PAYTMEDC"));
            Assert.Equal("", noTID.Validata());

            Execute("DELETE FROM SysDefault WHERE SysDefKey = @p0", "AB12/07MKey");
            Assert.Equal("InCred", new GenerateQR().Validata());
        }
    }
}
