/* Stand-in for the printer driver's native security library ZXPS9Secure.dll: keeps the printer ids and responses it is given; returns 1 on success;
   what the COM library shows lives in the COM stand-in's state (stubs/ZMOTIFPRINTERLib), which hands over its accessors when it loads. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef uint16_t WCHAR;

static WCHAR printerIds[8][64], response[4096];
static int32_t responseLevel;

/* The text at a path of the COM stand-in's state. */
static const WCHAR *(*get)(const char *path);
static void (*set)(const char *path, const WCHAR *value);

void SetPrinterState(const WCHAR *(*getter)(const char *), void (*setter)(const char *, const WCHAR *)) { get = getter; set = setter; }

static void copy(WCHAR *to, const WCHAR *from, int size)
{
    int i = 0;
    for (; from && from[i] && i < size - 1; i++) to[i] = from[i];
    to[i] = 0;
}

/* Writes UTF-16 text as UTF-8 (surrogate pairs joined). */
static void put_utf8(FILE *f, const WCHAR *s)
{
    for (; s && *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) fputc((int) c, f);
        else if (c < 0x800) { fputc(0xC0 | (c >> 6), f); fputc(0x80 | (c & 63), f); }
        else if (c < 0x10000) { fputc(0xE0 | (c >> 12), f); fputc(0x80 | ((c >> 6) & 63), f); fputc(0x80 | (c & 63), f); }
        else { fputc(0xF0 | (c >> 18), f); fputc(0x80 | ((c >> 12) & 63), f); fputc(0x80 | ((c >> 6) & 63), f); fputc(0x80 | (c & 63), f); }
    }
}

/* Field 1 printer serial, 3 printhead serial, 5 laminator serial; 2, 4, 6 the callers' other ids. */
int32_t ZMWSetPrinterID(const WCHAR *printer, int32_t field, const WCHAR *value)
{
    if (field < 0 || field >= 8) return 0;
    copy(printerIds[field], value, 64);
    if (field == 3) set("device_info/printhead_serial", value);
    return 1;
}

/* Appends the log text to the file. */
int32_t ZMWSaveLog(const WCHAR *file, const WCHAR *log)
{
    char name[1024];
    int i = 0;
    FILE *f;
    for (; file && file[i] && i < 1023; i++) name[i] = (char) file[i];
    name[i] = 0;
    if (!(f = fopen(name, "ab"))) return 0;
    put_utf8(f, log);
    fclose(f);
    return 1;
}

int32_t ZMWSendResponse(const WCHAR *printer, const WCHAR *xml, int32_t level)
{
    copy(response, xml, 4096);
    responseLevel = level;
    return 1;
}

/* Writes the request for the printer (its serial number and the action asked for) to the file the Advanced settings page copies. */
int32_t GetCustomerSupportXML(const WCHAR *printer, int32_t action)
{
    char name[1024];
    FILE *f;
    snprintf(name, sizeof name, "%s\\ZXP Series 9\\temp.bin", getenv("ALLUSERSPROFILE"));
    if (!(f = fopen(name, "wb"))) return 0;
    fputs("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<customer_support_request><serial_number>", f);
    put_utf8(f, get("device_info/serial_number"));
    fprintf(f, "</serial_number><action>%d</action></customer_support_request>\n", action);
    fclose(f);
    return 1;
}
