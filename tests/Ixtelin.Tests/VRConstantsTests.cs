/*
 * Pins the numbers of two enums, so reordering or inserting members in a way that shifts these
 * values fails the test.
 */
using Ixtelin.VR;
using Xunit;

namespace Ixtelin.Tests
{
    public class VRConstantsTests
    {
        [Fact]
        public void EnumsKeepTheirNumbers()
        {
            Assert.Equal(0, (int)DeviceTypes.Headset);
            Assert.Equal(1, (int)DeviceTypes.InputDevice);
            Assert.Equal(0, (int)ProductSourceNames.Ixtelin);
            Assert.Equal(1, (int)ProductSourceNames.Steam);
        }
    }
}
