/*
 * Tests Tool.CRC16 against Modbus RTU framing. One test seals a request and compares it with a
 * known frame. The other accepts an intact reply and refuses it once one byte changes.
 */
using Xunit;

namespace BravoNia.Tests
{
    public class CrcTests
    {
        // Places the CRC as GetRealCrcByte does: bCRC[1] first, then bCRC[0].
        private static byte[] Seal(byte[] frame)
        {
            byte[] crc = BravoNia.Tool.Tool.CRC16(frame);
            frame[frame.Length - 2] = crc[1];
            frame[frame.Length - 1] = crc[0];
            return frame;
        }

        // Checks as JudgeReceiveCrc does.
        private static bool Judge(byte[] frame)
        {
            byte[] crc = BravoNia.Tool.Tool.CRC16(frame);
            return frame[frame.Length - 1] == crc[0] && frame[frame.Length - 2] == crc[1];
        }

        [Fact]
        public void ReadHoldingRegistersRequestGetsThePublishedCrcInModbusOrder()
        {
            // The two trailing zeros only reserve room for Seal to overwrite.
            byte[] frame = Seal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0x00, 0x00 });

            // C5 lands second-last and CD last, so crc[1] holds C5 and crc[0] holds CD.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A, 0xC5, 0xCD }, frame);
        }

        [Fact]
        public void ReplyIsAcceptedWhenIntactAndRefusedWhenCorrupted()
        {
            byte[] reply = { 0x01, 0x06, 0x00, 0x01, 0x00, 0x03, 0x98, 0x0B };
            Assert.True(Judge(reply));

            // Register value 3 becomes 4 while the old CRC bytes stay, so Judge must fail.
            reply[5] = 0x04;
            Assert.False(Judge(reply));
        }
    }
}
