/*
 * Stand-in for the native OWL manager, OwlManager.dll, which these machines do not have.
 * Only the calls that CymeRio.OwlDotNetModule makes. It keeps one worker per thread and writes
 * each call as one line to the file named by OWL_MANAGER_LOG, else to stderr.
 * Strings arrive as UTF-16, as Mono passes CharSet.Unicode, and are written as UTF-8, line breaks as spaces.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

static __thread int workerStarted;

static void writeUtf8(FILE *out, uint32_t c)
{
    if (c < 0x80)
        fputc(c, out);
    else if (c < 0x800)
        fprintf(out, "%c%c", 0xC0 | c >> 6, 0x80 | (c & 0x3F));
    else if (c < 0x10000)
        fprintf(out, "%c%c%c", 0xE0 | c >> 12, 0x80 | (c >> 6 & 0x3F), 0x80 | (c & 0x3F));
    else
        fprintf(out, "%c%c%c%c", 0xF0 | c >> 18, 0x80 | (c >> 12 & 0x3F), 0x80 | (c >> 6 & 0x3F), 0x80 | (c & 0x3F));
}

static void writeLine(const char *kind, const uint16_t *text)
{
    const char *path = getenv("OWL_MANAGER_LOG");
    FILE *out = path ? fopen(path, "a") : stderr;
    if (!out)
        return;
    fputs(kind, out);
    if (text)
    {
        fputc(' ', out);
        for (; *text; text++)
        {
            uint32_t c = *text;
            if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            {
                c = 0x10000 + ((c - 0xD800) << 10) + (text[1] - 0xDC00);
                text++;
            }
            writeUtf8(out, c == '\n' || c == '\r' ? ' ' : c);
        }
    }
    fputc('\n', out);
    if (out != stderr)
        fclose(out);
}

void LogSQLData(const uint16_t *sqlStatement)
{
    writeLine("SQL", sqlStatement);
}

void logDebug(const uint16_t *param)
{
    writeLine("DEBUG", param);
}

void logWarn(const uint16_t *param)
{
    writeLine("WARN", param);
}

void workerStart(const uint16_t *userAddress)
{
    workerStarted = 1;
    writeLine("START", userAddress);
}

void workerEnd(void)
{
    workerStarted = 0;
    writeLine("END", NULL);
}

unsigned char isWorkerStarted(void)
{
    return workerStarted != 0;
}
