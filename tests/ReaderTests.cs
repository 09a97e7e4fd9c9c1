/*
 * Tests for the reader API and the 2D settings calls, imported statically so the calls read like
 * the library's. Barcodes come from scans.txt, one "type text" line per scan, and the card is the
 * 1024-byte image in card.bin. Each test writes or deletes these files before calling in. Tests
 * that read call InitReader or InitReaderForNet first, and the first test releases the reader to
 * check that reads fail while it is closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using static NativeDll._engine2D_4507;
using static NativeDll._ReaderEngineAPI;

// The stand-ins' state is per process and their files are in the working directory: one class, one test at a time.
public class ReaderTests
{
    const int Read = 'r', Write = 'w';
    static readonly byte[] DefaultKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

    /// <summary>
    /// The expected barcodes are ASCII, so bytes map one to one.
    /// </summary>
    static string Text(byte[] buf, int n) => Encoding.ASCII.GetString(buf, 0, n);

    // A 1 KB Mifare Classic card: UID 00 01 02 03, the default key as key A and key B of every sector.
    static void PutCard()
    {
        var card = new byte[1024];
        for (int i = 0; i < card.Length; i++)
            card[i] = (byte)(i % 64 < 48 ? i % 64 : 0xFF);
        File.WriteAllBytes("card.bin", card);
    }

    [Fact]
    public void ReaderReadsOnlyWhileOpenAndIdentifiesItself()
    {
        // With no scans file, an open reader has nothing to decode and returns 0.
        File.Delete("scans.txt");
        int type = 0;
        var buf = new byte[64];
        // Closes any reader left open by another test, so the next read gets -1.
        ReleaseReader();
        Assert.Equal(-1, ReadBarcodeData(ref type, buf, buf.Length, 1000));
        Assert.Equal(0, InitReader());
        Assert.Equal(0, ReadBarcodeData(ref type, buf, buf.Length, 1000));

        int n = GetDllVer(buf, buf.Length);
        Assert.StartsWith("ReaderDllMobile", Text(buf, n));
        // Expects the whole 5-byte limit back.
        Assert.Equal(5, GetDecoderVersion(0, buf, 5));
        Assert.Equal(4507, GetReaderType());
    }

    [Fact]
    public void ActiveDeviceIsTheOneSet()
    {
        Assert.Equal(0, SetActiveDevice(2));
        Assert.Equal(2, GetActiveDevice());
    }

    [Fact]
    public void BarcodesComeInOrderUntilNoneIsInView()
    {
        // Both line endings are accepted, and each line gives the type and then the text.
        File.WriteAllText("scans.txt", "3 ABC-123\r\n11 2 of 5\n");
        Assert.Equal(0, InitReaderForNet());
        int type = 0;
        var buf = new byte[64];

        int n = ReadBarcodeData(ref type, buf, buf.Length, 1000);
        Assert.Equal((3, "ABC-123"), (type, Text(buf, n)));
        // A 4-byte limit cuts "2 of 5" to "2 of", yet the decode calls below still return the
        // whole text.
        n = ReadBarcodeData(ref type, buf, 4, 1000);
        Assert.Equal((11, "2 of"), (type, Text(buf, n)));

        Assert.Equal(11, GetDecodeType());
        n = GetDecodeData(buf, buf.Length);
        Assert.Equal("2 of 5", Text(buf, n));
        n = GetOutputRecord(0, buf, buf.Length);
        Assert.Equal("2 of 5", Text(buf, n));

        // An empty queue gives a count of 0 and resets the type to 0.
        Assert.Equal(0, ReadBarcodeData(ref type, buf, buf.Length, 1000));
        Assert.Equal(0, type);
    }

    [Fact]
    public void BeeperSoundsWithAModeAndWithAPath()
    {
        Assert.Equal(0, Beeper(1, null));
        // The sound path is passed as NUL-terminated ASCII.
        Assert.Equal(0, Beeper(2, Encoding.ASCII.GetBytes("ok.wav\0")));
    }

    [Fact]
    public void RfidBlockWrittenIsReadBackBehindItsKey()
    {
        PutCard();
        InitReader();
        var block = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();
        int written = 0;
        // Writes 16 bytes at byte 16, which is block 1, and reports the count through written.
        Assert.Equal(0, WriteRfidData(block, 16, 16, ref written, 1000, 0, DefaultKey, 0));
        Assert.Equal(16, written);

        var buf = new byte[16];
        // The last argument picks the key: 0 reads with key A and 1 with key B, both the default
        // here.
        Assert.Equal(16, ReadRfidData(1, buf, 16, 16, 16, 1000, DefaultKey, 1));
        Assert.Equal(block, buf);
        Assert.Equal(1, GetDecodeTagType());
        Assert.Equal(16, GetDecodeRfidData(buf, 16));
        Assert.Equal(block, buf);
        Assert.Equal(4, GetDecodeRfidUID(buf, 16));
        Assert.Equal(new byte[] { 0, 1, 2, 3 }, buf.Take(4));

        var wrongKey = new byte[6];
        // A key unlike the card's is refused.
        Assert.Equal(-1, ReadRfidData(1, buf, 16, 16, 16, 1000, wrongKey, 0));
        // Bytes 1020 to 1035 run past the end of the 1024-byte card.
        Assert.Equal(-1, ReadRfidData(1, buf, 16, 1020, 16, 1000, DefaultKey, 0));
        File.Delete("card.bin");
        // With the card image gone, no card is found.
        Assert.Equal(-1, ReadRfidData(1, buf, 16, 16, 16, 1000, DefaultKey, 0));
    }

    [Fact]
    public void MifareKeysChangeAndTheOldKeyIsRefused()
    {
        PutCard();
        InitReader();
        byte[] keyA = { 1, 1, 1, 1, 1, 1 }, keyB = { 2, 2, 2, 2, 2, 2 }, access = { 0xFF, 0x07, 0x80, 0x69 };
        Assert.Equal(0, ChangeMifareKey(0, 1, 0, 1, null, keyA, keyB, access));

        var buf = new byte[16];
        // Byte 64 starts the second sector, where the new keys must now work.
        Assert.Equal(16, ReadRfidData(1, buf, 16, 64, 16, 1000, keyA, 0));
        Assert.Equal(16, ReadRfidData(1, buf, 16, 64, 16, 1000, keyB, 1));
        Assert.Equal(-1, ReadRfidData(1, buf, 16, 64, 16, 1000, DefaultKey, 0));
    }

    [Fact]
    public void SettingsWrittenAreReadBackUntilReset()
    {
        int enable = 1, length1 = 4, length2 = 55;
        Assert.Equal(0, Code93_2D_4507(Write, ref enable, ref length1, ref length2));
        // Set to -1 so the read must overwrite every value.
        enable = length1 = length2 = -1;
        Assert.Equal(0, Code93_2D_4507(Read, ref enable, ref length1, ref length2));
        Assert.Equal((1, 4, 55), (enable, length1, length2));

        var v = Enumerable.Range(1, 18).ToArray();
        // Passes all 18 array elements by ref, so the read fills the array in place.
        int ImageOptions(int rw) => ImageOptions_2D_4507(rw, ref v[0], ref v[1], ref v[2], ref v[3],
            ref v[4], ref v[5], ref v[6], ref v[7], ref v[8], ref v[9], ref v[10], ref v[11], ref v[12], ref v[13],
            ref v[14], ref v[15], ref v[16], ref v[17]);
        Assert.Equal(0, ImageOptions(Write));
        Array.Clear(v);
        Assert.Equal(0, ImageOptions(Read));
        Assert.Equal(Enumerable.Range(1, 18), v);

        enable = 9;
        // An unknown mode returns -1 and leaves the values untouched.
        Assert.Equal(-1, Code93_2D_4507('x', ref enable, ref length1, ref length2));
        Assert.Equal(9, enable);
        // After the reset, every stored image option reads back as 0.
        Assert.Equal(0, ResetReaderToDefault(0));
        Assert.Equal(0, ImageOptions(Read));
        Assert.All(v, value => Assert.Equal(0, value));
    }

    [Fact]
    public void MultiByteToWideCharTurnsBytesIntoText()
    {
        var utf8 = Encoding.UTF8.GetBytes("Grüße, Ωμέγα");
        var text = new StringBuilder(32);
        int n = MultiByteToWideChar(65001, 0, utf8, utf8.Length, text, text.Capacity);
        Assert.Equal("Grüße, Ωμέγα", text.ToString(0, n));

        // In code page 1252, byte 0x80 is the euro sign.
        n = MultiByteToWideChar(1252, 0, new byte[] { 0x80 }, 1, text, text.Capacity);
        Assert.Equal("€", text.ToString(0, n));

        // With no buffer and size 0, the call returns the characters needed: 12 from these 19
        // bytes.
        Assert.Equal(12, MultiByteToWideChar(0, 0, utf8, utf8.Length, null, 0));
        // A 5-character buffer is too small for 12 characters, so the call returns 0.
        Assert.Equal(0, MultiByteToWideChar(65001, 0, utf8, utf8.Length, new StringBuilder(5), 5));
    }
}
