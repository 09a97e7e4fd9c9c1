/*
 * Replacement for MultiByteToWideChar of Windows CE's Coredll.dll, which this machine lacks, converting
 * with glibc's iconv: code page 65001 (UTF-8) and 0 (the system code page) as UTF-8, any other n as "CPn".
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>

/* Returns how many UTF-16 units it writes into outBuf, or with outBufLen 0 would write; 0 on failure. */
int MultiByteToWideChar(unsigned int CodePage, unsigned int dwFlags, char *inBuf, int inBufLen,
    unsigned short *outBuf, int outBufLen)
{
    char from[16], *in = inBuf, *out;
    size_t inLeft = inBufLen, outSize, outLeft;
    unsigned short *target = outBuf;
    iconv_t cd;
    int count = 0;

    snprintf(from, sizeof from, CodePage == 65001 || CodePage == 0 ? "UTF-8" : "CP%u", CodePage);
    if ((cd = iconv_open("UTF-16LE", from)) == (iconv_t)-1)
        return 0;
    if (outBufLen == 0)
        target = malloc(inBufLen * 2 * sizeof *target + 1); /* no byte gives more than two units */
    out = (char *)target;
    outSize = outLeft = (outBufLen ? outBufLen : inBufLen * 2) * sizeof *target;
    if (iconv(cd, &in, &inLeft, &out, &outLeft) != (size_t)-1)
        count = (outSize - outLeft) / sizeof *target;
    iconv_close(cd);
    if (target != outBuf)
        free(target);
    return count;
}
