/*
 * Declares P/Invoke bindings into ReaderDllMobile.dll that group a 2D engine's decoder settings by
 * symbology family, from UPC and EAN through postal, composite and 2D matrix codes to image
 * capture and user preferences. Every entry takes an int rw followed only by ref int parameters.
 * Each setting therefore travels as a pointer to a caller-owned int that native code can read and
 * overwrite in place. The caller must declare and assign every variable before the call, since C#
 * rejects unassigned ref arguments, and reads any returned values from those same variables
 * afterward. The setting names UPC_EAN_JAN_decodeSupplementals,
 * UPC_EAN_JAN_supplementalsRedundancy and uccCouponExtendedCode appear in both Upc_2D_4507 and
 * EanJan_2D_4507.
 */
using System.Runtime.InteropServices;
namespace NativeDll
{
    /// <summary>
    /// Holds only static extern methods and no fields, so the class keeps no settings between
    /// calls; any state lives in the native library. Arguments are positional, so the ref int
    /// variables must follow the declared order exactly. Swapping length1 and length2 in
    /// Code39_2D_4507, for example, compiles cleanly but hands each value to the other slot.
    /// Because every parameter is a plain int, the compiler cannot catch such a swap.
    /// ImageOptions_2D_4507 has the longest list, eighteen ref ints after rw, and is the easiest
    /// place to misalign arguments.
    /// </summary>
    public class _engine2D_4507
    {
        // UPC A & E
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Upc_2D_4507(int rw, ref int enableUPC_A, ref int enableUPC_E, 
                                                             ref int enableUPC_E1, ref int UPC_EAN_JAN_decodeSupplementals, ref int UPC_EAN_JAN_supplementalsRedundancy,
                                                             ref int transmitUPC_AcheckDigit, ref int transmitUPC_EcheckDigit, ref int transmitUPC_E1checkDigit, ref int preambleUPC_A, ref int preambleUPC_E,
                                                             ref int preambleUPC_E1, ref int convertUPC_EtoA, ref int convertUPC_E1ToA, ref int uccCouponExtendedCode);

        // EAN8 & 13
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int EanJan_2D_4507(int rw, ref int enableEAN8_JAN8, ref int enableEAN13_JAN13,  
                                                               ref int enableBooklandEAN, ref int UPC_EAN_JAN_decodeSupplementals, ref int UPC_EAN_JAN_supplementalsRedundancy, 
                                                               ref int EAN8_JAN8_extend, ref int uccCouponExtendedCode);

        // Code 39
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Code39_2D_4507(int rw, ref int enable, ref int trioptic, ref int code39ToCode32, 
                                                            ref int code32Prefix, ref int checkDigitVerification, ref int transmitCheckDigit, ref int fullASCII, ref int length1, ref int length2);

        // Code 128
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Code128_2D_4507(int rw, ref int enable, ref int uccEan128, ref int isbt128, ref int enableIsbtConcatenation, ref int isbtConcatenationRedundancy);

        // Code 93
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Code93_2D_4507(int rw, ref int enable, ref int length1, ref int length2);

        // Code 11
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Code11_2D_4507(int rw, ref int enable, ref int numberOfCheckDigits, ref int transmitCheckDigit, ref int length1, ref int length2);

        // Interleaved 2 of 5
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Interleaved2Of5_2D_4507(int rw, ref int enable, ref int length1, 
                                                                         ref int length2, ref int checkDigitVerification, ref int transmitCheckDigit, ref int convertToEAN13);

        // Industrial 2 of 5
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Industrial2Of5_2D_4507(int rw, ref int enable, ref int length1, ref int length2);

        // Codabar
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Codabar_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int clsiEditing, ref int notisEditing);

        // MSI
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Msi_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int checkDigitVerification,
                                                            ref int transmitCheckDigit, ref int checkDigitAlgorithm);

        // Postal Codes
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int PostalCode_2D_4507(int rw, ref int usPostnet, ref int usPlanet, ref int ukPostal, ref int transmitUKcheckDigit, 
                                                               ref int japanPostal, ref int australianPostal, ref int dutchPostal, ref int transmitUScheckDigit);

        // GS1 Databar
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GS1_DataBar_2D_4507(int rw, ref int enableDataBarOmndirectional, ref int enableGS1_DataBarLimited, ref int transmitGS1_DataBarExpanded, ref int convertToUPC_EAN);

        // Composite

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Composite_2D_4507(int rw, ref int cc_c, ref int cc_ab, ref int tlc39, ref int upcMode, ref int beepMode, ref int uccEAN128EmulationMode);

        // Symbologies
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Symbologies_2D_4507(int rw, ref int pdf417, ref int microPDF417, ref int code128Emulation, ref int dataMatrix, 
                                                                   ref int dataMatrixInverse, ref int decodeMirrorImage, ref int maxiCode, ref int qrCode, ref int qrCodeInverse,
                                                                   ref int microQR, ref int azTech, ref int azTechInverse);

        // Symbology Security Level
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int SymbologySecurityLevel_2D_4507(int rw, ref int redundancy, ref int securityLevel, ref int interCharGapSize);

        // Decode Additional Features
        // Matrix 2 of 5
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Matrix2Of5_2D_4507(int rw, ref int enable, ref int length1, ref int length2, ref int redundancy,
                                                                    ref int checkDigitVerification, ref int transmitCheckDigit);
        // Chinese 2 of 5
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Chinese2Of5_2D_4507(int rw, ref int enable);

        // MacroPDF
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int MacroPDF_2D_4507(int rw, ref int macroPDFTransmit, ref int controlHeader, ref int escapeChar);

        // Miscellaneous Option
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int MiscellaneousOption_2D_4507(int rw, ref int transmitCodeIdChar, ref int sendNoReadMessage);

        // Image Options
        
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ImageOptions_2D_4507(int rw, ref int enable, ref int enableWaitCursor, ref int decodingAutoexposure,
                                                                 ref int decodingIllumination, ref int decodeAimingPattern, ref int ledIllumination,
                                                                 ref int imageAutoexposure, ref int imageIllumination, ref int gain,
                                                                 ref int exposureTime, ref int snapshotModeTimeout, ref int snapshotAimPattern,
                                                                 ref int imageResolution, ref int jpgImageOptions, ref int qualityValue,
                                                                 ref int jpgSizeValue, ref int imageFileFormat, ref int bitsPerPixel);

        // User Preferences

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int UserPreferences_2D_4507(int rw, ref int laserOnTime, ref int timeoutBetweenSameSymbol, ref int triggerMode);
    }
}
