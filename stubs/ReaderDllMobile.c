/*
 * Stand-in for the handheld terminal's reader library, ReaderDllMobile.dll, which runs on a device this
 * machine lacks. The barcodes in view are the lines of scans.txt and the RFID card in the field is
 * card.bin, both in the working directory; all else is kept in the process. stubs.targets builds it.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define READER_TYPE_2D_IMAGER 4507
#define VERSION_TEXT "ReaderDllMobile stand-in 1.0"
#define CARD_SIZE 1024
#define SECTOR_SIZE 64
#define TRAILER 48 /* offset of key A (6 bytes), access bits (4) and key B (6) in a sector */

static int opened, activeDevice, decodeType, decodeLen, tagType, rfidLen, uidLen;
static unsigned char decodeData[4096], rfidData[CARD_SIZE], rfidUID[4];
static const unsigned char defaultKey[6] = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }; /* the one at index 0 */
static int options[21][18]; /* one int a ref parameter of each settings call; 18 at the most */

/* Copies at most bufSize bytes and returns how many. */
static int copy(unsigned char *buf, int bufSize, const void *data, int len)
{
    if (len > bufSize)
        len = bufSize;
    memcpy(buf, data, len);
    return len;
}

int GetDllVer(unsigned char *buf, int bufSize) { return copy(buf, bufSize, VERSION_TEXT, strlen(VERSION_TEXT)); }
int GetDecoderVersion(int target, unsigned char *buf, int bufSize) { return GetDllVer(buf, bufSize); }
int InitReader(void) { opened = 1; return 0; }
int InitReaderForNet(void) { return InitReader(); }
int ReleaseReader(void) { opened = 0; return 0; }
int GetReaderType(void) { return READER_TYPE_2D_IMAGER; }
int SetActiveDevice(int target) { activeDevice = target; return 0; }
int GetActiveDevice(void) { return activeDevice; }

/* Takes the first line of scans.txt, "<code type> <data>", out of the file as the last decode. */
int ReadBarcodeData(int *codeType, unsigned char *outBuf, int bufSize, int timeout)
{
    FILE *f;
    char *text, *data, *end;
    long size;
    int n = 0;

    if (!opened)
        return -1;
    *codeType = 0;
    if (!(f = fopen("scans.txt", "rb")))
        return 0;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    rewind(f);
    text = malloc(size + 1);
    size = fread(text, 1, size, f);
    fclose(f);
    text[size] = 0;
    if (size && (f = fopen("scans.txt", "wb"))) {
        if ((end = strchr(text, '\n'))) {
            fwrite(end + 1, 1, text + size - end - 1, f);
            *end = 0;
            if (end > text && end[-1] == '\r')
                end[-1] = 0;
        }
        fclose(f);
        decodeType = *codeType = strtol(text, &data, 10);
        if (*data == ' ')
            data++;
        decodeLen = copy(decodeData, sizeof decodeData, data, strlen(data));
        n = copy(outBuf, bufSize, decodeData, decodeLen);
    }
    free(text);
    return n;
}

int GetDecodeType(void) { return decodeType; }
int GetDecodeData(unsigned char *lpBuf, int nBufSize) { return copy(lpBuf, nBufSize, decodeData, decodeLen); }
int GetOutputRecord(int target, unsigned char *buf, int bufSize) { return GetDecodeData(buf, bufSize); }

int Beeper(int mode, unsigned char *path)
{
    fprintf(stderr, path ? "beep %d %s\n" : "beep %d\n", mode, (char *)path);
    return 0;
}

/* Reads ("rb") or writes ("wb") the card in card.bin; returns the bytes that moved. */
static size_t cardFile(unsigned char *card, const char *mode)
{
    FILE *f = fopen("card.bin", mode);
    size_t n = 0;

    if (f) {
        n = *mode == 'r' ? fread(card, 1, CARD_SIZE, f) : fwrite(card, 1, CARD_SIZE, f);
        fclose(f);
    }
    return n;
}

/* Loads the card and logs into sector with key A (keyType 0) or key B (1); 0 when that works. */
static int login(unsigned char *card, int sector, const unsigned char *key, int keyType)
{
    if (!opened || sector < 0 || sector >= CARD_SIZE / SECTOR_SIZE || keyType < 0 || keyType > 1
        || cardFile(card, "rb") != CARD_SIZE)
        return -1;
    return memcmp(key, card + sector * SECTOR_SIZE + TRAILER + keyType * 10, 6) ? -1 : 0;
}

static int loginRange(unsigned char *card, int start, int len, const unsigned char *key, int keyType)
{
    return start < 0 || len < 0 || start + len > CARD_SIZE ? -1 : login(card, start / SECTOR_SIZE, key, keyType);
}

int ReadRfidData(int nType, unsigned char *szReadData, int szsize, int nStarByte, int nReadLen,
    int nTimeout, unsigned char *loginKey, int loginKeyType)
{
    unsigned char card[CARD_SIZE];

    if (loginRange(card, nStarByte, nReadLen, loginKey, loginKeyType))
        return -1;
    tagType = nType;
    memcpy(rfidData, card + nStarByte, rfidLen = nReadLen);
    memcpy(rfidUID, card, uidLen = sizeof rfidUID);
    return copy(szReadData, szsize, rfidData, rfidLen);
}

int WriteRfidData(unsigned char *data, int nStartByte, int nWriteLen, int *nWritten,
    int nTimeout, int nMode, unsigned char *loginKey, int loginKeyType)
{
    unsigned char card[CARD_SIZE];

    if (loginRange(card, nStartByte, nWriteLen, loginKey, loginKeyType))
        return -1;
    memcpy(card + nStartByte, data, *nWritten = nWriteLen);
    cardFile(card, "wb");
    return 0;
}

int ChangeMifareKey(int loginKeyType, int useDefaultKey, int defaultKeyIndex,
    int targetSector, const unsigned char *loginKey, unsigned char *newKeyA,
    unsigned char *newKeyB, unsigned char *accessControl)
{
    unsigned char card[CARD_SIZE], *trailer;

    if (useDefaultKey == 1) {
        if (defaultKeyIndex != 0)
            return -1;
        loginKey = defaultKey;
    }
    if (login(card, targetSector, loginKey, loginKeyType))
        return -1;
    trailer = card + targetSector * SECTOR_SIZE + TRAILER;
    memcpy(trailer, newKeyA, 6);
    memcpy(trailer + 6, accessControl, 4);
    memcpy(trailer + 10, newKeyB, 6);
    cardFile(card, "wb");
    return 0;
}

int GetDecodeTagType(void) { return tagType; }
int GetDecodeRfidData(unsigned char *buf, int bufsize) { return copy(buf, bufsize, rfidData, rfidLen); }
int GetDecodeRfidUID(unsigned char *buf, int bufsize) { return copy(buf, bufsize, rfidUID, uidLen); }
int ResetReaderToDefault(int target) { memset(options, 0, sizeof options); return 0; }

/* The settings calls: rw 'r' copies the kept options into the caller's variables, 'w' keeps the
 * caller's values; any other rw changes nothing and returns -1. */
static int setting(int rw, int *kept, int *values[], int count)
{
    int i;

    if (rw != 'r' && rw != 'w')
        return -1;
    for (i = 0; i < count; i++) {
        if (rw == 'r')
            *values[i] = kept[i];
        else
            kept[i] = *values[i];
    }
    return 0;
}

#define SETTING(index, ...) \
    int *values[] = { __VA_ARGS__ }; \
    return setting(rw, options[index], values, sizeof values / sizeof *values)

int Upc_2D_4507(int rw, int *enableUPC_A, int *enableUPC_E, int *enableUPC_E1,
    int *UPC_EAN_JAN_decodeSupplementals, int *UPC_EAN_JAN_supplementalsRedundancy,
    int *transmitUPC_AcheckDigit, int *transmitUPC_EcheckDigit, int *transmitUPC_E1checkDigit,
    int *preambleUPC_A, int *preambleUPC_E, int *preambleUPC_E1, int *convertUPC_EtoA, int *convertUPC_E1ToA,
    int *uccCouponExtendedCode)
{
    SETTING(0, enableUPC_A, enableUPC_E, enableUPC_E1, UPC_EAN_JAN_decodeSupplementals,
        UPC_EAN_JAN_supplementalsRedundancy, transmitUPC_AcheckDigit, transmitUPC_EcheckDigit,
        transmitUPC_E1checkDigit, preambleUPC_A, preambleUPC_E, preambleUPC_E1, convertUPC_EtoA,
        convertUPC_E1ToA, uccCouponExtendedCode);
}

int EanJan_2D_4507(int rw, int *enableEAN8_JAN8, int *enableEAN13_JAN13, int *enableBooklandEAN,
    int *UPC_EAN_JAN_decodeSupplementals, int *UPC_EAN_JAN_supplementalsRedundancy, int *EAN8_JAN8_extend,
    int *uccCouponExtendedCode)
{
    SETTING(1, enableEAN8_JAN8, enableEAN13_JAN13, enableBooklandEAN, UPC_EAN_JAN_decodeSupplementals,
        UPC_EAN_JAN_supplementalsRedundancy, EAN8_JAN8_extend, uccCouponExtendedCode);
}

int Code39_2D_4507(int rw, int *enable, int *trioptic, int *code39ToCode32, int *code32Prefix,
    int *checkDigitVerification, int *transmitCheckDigit, int *fullASCII, int *length1, int *length2)
{
    SETTING(2, enable, trioptic, code39ToCode32, code32Prefix, checkDigitVerification, transmitCheckDigit,
        fullASCII, length1, length2);
}

int Code128_2D_4507(int rw, int *enable, int *uccEan128, int *isbt128, int *enableIsbtConcatenation,
    int *isbtConcatenationRedundancy)
{
    SETTING(3, enable, uccEan128, isbt128, enableIsbtConcatenation, isbtConcatenationRedundancy);
}

int Code93_2D_4507(int rw, int *enable, int *length1, int *length2)
{
    SETTING(4, enable, length1, length2);
}

int Code11_2D_4507(int rw, int *enable, int *numberOfCheckDigits, int *transmitCheckDigit, int *length1,
    int *length2)
{
    SETTING(5, enable, numberOfCheckDigits, transmitCheckDigit, length1, length2);
}

int Interleaved2Of5_2D_4507(int rw, int *enable, int *length1, int *length2, int *checkDigitVerification,
    int *transmitCheckDigit, int *convertToEAN13)
{
    SETTING(6, enable, length1, length2, checkDigitVerification, transmitCheckDigit, convertToEAN13);
}

int Industrial2Of5_2D_4507(int rw, int *enable, int *length1, int *length2)
{
    SETTING(7, enable, length1, length2);
}

int Codabar_2D_4507(int rw, int *enable, int *length1, int *length2, int *clsiEditing, int *notisEditing)
{
    SETTING(8, enable, length1, length2, clsiEditing, notisEditing);
}

int Msi_2D_4507(int rw, int *enable, int *length1, int *length2, int *checkDigitVerification,
    int *transmitCheckDigit, int *checkDigitAlgorithm)
{
    SETTING(9, enable, length1, length2, checkDigitVerification, transmitCheckDigit, checkDigitAlgorithm);
}

int PostalCode_2D_4507(int rw, int *usPostnet, int *usPlanet, int *ukPostal, int *transmitUKcheckDigit,
    int *japanPostal, int *australianPostal, int *dutchPostal, int *transmitUScheckDigit)
{
    SETTING(10, usPostnet, usPlanet, ukPostal, transmitUKcheckDigit, japanPostal, australianPostal,
        dutchPostal, transmitUScheckDigit);
}

int GS1_DataBar_2D_4507(int rw, int *enableDataBarOmndirectional, int *enableGS1_DataBarLimited,
    int *transmitGS1_DataBarExpanded, int *convertToUPC_EAN)
{
    SETTING(11, enableDataBarOmndirectional, enableGS1_DataBarLimited, transmitGS1_DataBarExpanded,
        convertToUPC_EAN);
}

int Composite_2D_4507(int rw, int *cc_c, int *cc_ab, int *tlc39, int *upcMode, int *beepMode,
    int *uccEAN128EmulationMode)
{
    SETTING(12, cc_c, cc_ab, tlc39, upcMode, beepMode, uccEAN128EmulationMode);
}

int Symbologies_2D_4507(int rw, int *pdf417, int *microPDF417, int *code128Emulation, int *dataMatrix,
    int *dataMatrixInverse, int *decodeMirrorImage, int *maxiCode, int *qrCode, int *qrCodeInverse,
    int *microQR, int *azTech, int *azTechInverse)
{
    SETTING(13, pdf417, microPDF417, code128Emulation, dataMatrix, dataMatrixInverse, decodeMirrorImage,
        maxiCode, qrCode, qrCodeInverse, microQR, azTech, azTechInverse);
}

int SymbologySecurityLevel_2D_4507(int rw, int *redundancy, int *securityLevel, int *interCharGapSize)
{
    SETTING(14, redundancy, securityLevel, interCharGapSize);
}

int Matrix2Of5_2D_4507(int rw, int *enable, int *length1, int *length2, int *redundancy,
    int *checkDigitVerification, int *transmitCheckDigit)
{
    SETTING(15, enable, length1, length2, redundancy, checkDigitVerification, transmitCheckDigit);
}

int Chinese2Of5_2D_4507(int rw, int *enable)
{
    SETTING(16, enable);
}

int MacroPDF_2D_4507(int rw, int *macroPDFTransmit, int *controlHeader, int *escapeChar)
{
    SETTING(17, macroPDFTransmit, controlHeader, escapeChar);
}

int MiscellaneousOption_2D_4507(int rw, int *transmitCodeIdChar, int *sendNoReadMessage)
{
    SETTING(18, transmitCodeIdChar, sendNoReadMessage);
}

int ImageOptions_2D_4507(int rw, int *enable, int *enableWaitCursor, int *decodingAutoexposure,
    int *decodingIllumination, int *decodeAimingPattern, int *ledIllumination, int *imageAutoexposure,
    int *imageIllumination, int *gain, int *exposureTime, int *snapshotModeTimeout, int *snapshotAimPattern,
    int *imageResolution, int *jpgImageOptions, int *qualityValue, int *jpgSizeValue, int *imageFileFormat,
    int *bitsPerPixel)
{
    SETTING(19, enable, enableWaitCursor, decodingAutoexposure, decodingIllumination, decodeAimingPattern,
        ledIllumination, imageAutoexposure, imageIllumination, gain, exposureTime, snapshotModeTimeout,
        snapshotAimPattern, imageResolution, jpgImageOptions, qualityValue, jpgSizeValue, imageFileFormat,
        bitsPerPixel);
}

int UserPreferences_2D_4507(int rw, int *laserOnTime, int *timeoutBetweenSameSymbol, int *triggerMode)
{
    SETTING(20, laserOnTime, timeoutBetweenSameSymbol, triggerMode);
}
