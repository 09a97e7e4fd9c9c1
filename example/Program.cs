/*
 * Drives the reader library through one session: open the reader, print its version and type,
 * write Code 93 settings and read them back, and print barcodes until a read yields nothing. It
 * then reads one card block, beeps and releases the reader. InitReader must succeed before any
 * other call, and ReleaseReader comes last. One 256-byte buffer is reused, so each call overwrites
 * the last result.
 */
using System;

namespace NativeDll.Example
{
    // Calls the reader library as a program on the terminal would.
    public class Program
    {
        /// <summary>
        /// Mode characters that tell a settings call whether to store or fetch its values.
        /// </summary>
        const int Read = 'r', Write = 'w';
        /// <summary>
        /// UTF-8 code page number for MultiByteToWideChar.
        /// </summary>
        const uint Utf8 = 65001;

        public static int Main()
        {
            if (_ReaderEngineAPI.InitReader() != 0)
            {
                Console.WriteLine("The reader did not open.");
                return 1;
            }
            var buf = new byte[256];
            // The return value is the count of bytes written, which Text decodes.
            int n = _ReaderEngineAPI.GetDllVer(buf, buf.Length);
            Console.WriteLine("DLL version: " + Text(buf, n));
            Console.WriteLine("Reader type: " + _ReaderEngineAPI.GetReaderType());

            int enable = 1, length1 = 4, length2 = 55;
            _engine2D_4507.Code93_2D_4507(Write, ref enable, ref length1, ref length2);
            // Zeroed so the printed values can only come from the read.
            enable = length1 = length2 = 0;
            _engine2D_4507.Code93_2D_4507(Read, ref enable, ref length1, ref length2);
            Console.WriteLine("Code 93: enable {0}, lengths {1} to {2}", enable, length1, length2);

            int codeType = 0;
            // A count of zero or less ends the loop.
            while ((n = _ReaderEngineAPI.ReadBarcodeData(ref codeType, buf, buf.Length, 3000)) > 0)
                Console.WriteLine("Barcode, code type {0}: {1}", codeType, Text(buf, n));
            Console.WriteLine("No barcode in view.");

            byte[] key = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            // Start 16 with length 16 is bytes 16 to 31, block 1 of 16-byte blocks; a negative
            // result means no card.
            if (_ReaderEngineAPI.ReadRfidData(0, buf, buf.Length, 16, 16, 3000, key, 0) < 0)
                Console.WriteLine("No card in the field.");
            else
            {
                Console.WriteLine("Block 1: " + BitConverter.ToString(buf, 0, 16));
                // Overwrites the block bytes in buf with the UID.
                n = _ReaderEngineAPI.GetDecodeRfidUID(buf, buf.Length);
                Console.WriteLine("Card UID: " + BitConverter.ToString(buf, 0, n));
            }

            _ReaderEngineAPI.Beeper(1, null);
            _ReaderEngineAPI.ReleaseReader();
            return 0;
        }

        // The reader's bytes as text through MultiByteToWideChar, which writes into the StringBuilder it is given.
        static string Text(byte[] bytes, int count)
        {
            var text = new System.Text.StringBuilder(count);
            // UTF-8 never yields more UTF-16 characters than bytes, so a capacity of count fits; a
            // zero return gives an empty string.
            return text.ToString(0, _ReaderEngineAPI.MultiByteToWideChar(Utf8, 0, bytes, count, text, count));
        }
    }
}
