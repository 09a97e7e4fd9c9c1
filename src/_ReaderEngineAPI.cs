/*
 * Declares static P/Invoke bindings to functions exported by ReaderDllMobile.dll, plus one binding
 * to MultiByteToWideChar in Coredll.dll, so managed code can call the reader engine directly. The
 * class holds no state: each call goes straight to native code, and each library is loaded on the
 * first call to one of its entries. Many entries take a managed byte array with an int size beside
 * it. The array is passed as a pointer, so the native side learns its length only from that int.
 */
using System;
using System.Runtime.InteropServices;

namespace NativeDll
{
    /// <summary>
    /// Holds only static extern members, so it is used without an instance. Every binding hands
    /// back the native int result unchanged, and nothing here checks it.
    /// </summary>
    public class _ReaderEngineAPI
    {
        /// <summary>
        /// buf is pinned and passed as a pointer, so bufSize is the only bound the native side
        /// receives; keep it no larger than buf.Length.
        /// </summary>
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDllVer(Byte[] buf, int bufSize);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int InitReaderForNet();

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecodeData(Byte[] lpBuf, int nBufSize);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int InitReader();

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ReleaseReader();

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetReaderType();

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetActiveDevice();


        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int SetActiveDevice(int target);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ResetReaderToDefault(int target);

        /// <summary>
        /// codeType is passed by reference, so native code can write a value into the caller's
        /// variable while it fills outBuf; C# requires the variable to be assigned before the call.
        /// </summary>
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ReadBarcodeData(ref int codeType, Byte[] outBuf, int bufSize, int timeout);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int Beeper(int mode, Byte[] path);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecodeType();

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetOutputRecord(int target, Byte[] buf, int bufSize);  
        
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecoderVersion(int target, Byte[] buf, int bufSize);

        /// <summary>
        /// Win32 MultiByteToWideChar from the Windows CE system library converts inBufLen bytes in
        /// CodePage into UTF-16 in outBuf. It returns the count of wide characters written, or 0 on
        /// failure. outBufLen counts wide characters, so the StringBuilder's capacity must be at
        /// least that large; an outBufLen of 0 returns only the length needed.
        /// </summary>
        [DllImport("Coredll.dll", CharSet = CharSet.Auto)]
        public extern static int MultiByteToWideChar(uint CodePage,
        uint dwFlags,
        Byte[] inBuf,
        int inBufLen,
        [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder outBuf,
        int outBufLen);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ReadRfidData(int nType, System.Byte[] szReadData,
                                                             int szsize, int nStarByte, int nReadLen,
                                                             int nTimeout, System.Byte[] loginKey, int loginKeyType);

        /// <summary>
        /// data has no buffer-size argument beside it, so nStartByte and nWriteLen are the only
        /// figures sent with it; nWritten is a by-reference int the native side can set.
        /// </summary>
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int WriteRfidData(System.Byte[] data, int nStartByte, int nWriteLen, ref int nWritten,
                                                              int nTimeout, int nMode, System.Byte[] loginKey, int loginKeyType);

        /// <summary>
        /// All four byte arrays go without lengths, so each must already be as long as the native
        /// side reads for that argument.
        /// </summary>
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int ChangeMifareKey(int loginKeyType, int useDefaultKey, int defaultKeyIndex,
                                                                int targetSector, System.Byte[] loginKey, System.Byte[] newKeyA,
                                                                System.Byte[] newKeyB, System.Byte[] accessControl);

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecodeTagType();

        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecodeRfidData(System.Byte[] buf, int bufsize);

        /// <summary>
        /// Same array-plus-size pattern as GetDecodeRfidData: bufsize must not exceed buf.Length.
        /// </summary>
        [DllImport("ReaderDllMobile.dll", CharSet = CharSet.Auto)]
        public static extern int GetDecodeRfidUID(System.Byte[] buf, int bufsize);

    }
}
