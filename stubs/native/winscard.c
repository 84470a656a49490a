/* Stand-in for the PC/SC smart-card resource manager winscard.dll: three readers (two contact memory cards, one contactless card) answering the callers' pseudo-APDUs from card state. */
#include <stdint.h>
#include <string.h>

typedef uint32_t DWORD;
typedef int32_t LONG;
typedef uint8_t BYTE;
typedef uint16_t WCHAR;
typedef uintptr_t HANDLE;
typedef struct { DWORD dwProtocol, cbPciLength; } SCARD_IO_REQUEST;

#define OK 0
#define E_INVALID_HANDLE ((LONG)0x80100003)
#define E_NO_MEMORY ((LONG)0x80100006)
#define E_INSUFFICIENT_BUFFER ((LONG)0x80100008)
#define E_UNKNOWN_READER ((LONG)0x80100009)
#define E_PROTO_MISMATCH ((LONG)0x8010000F)
#define E_UNSUPPORTED_FEATURE ((LONG)0x80100022)
#define ATTR_ATR_STRING 0x00090303
#define SET_CARD_TYPE 0x00312030

/* Memory card (type 6 = SLE4442-like, 3 = SLE4428-like); MCSCM.c declares the same layout. */
typedef struct { int32_t type, size, pinlen; BYTE err, maxerr, verified, pin[3], mem[1024]; } MemCard;
/* Contactless card: 16 sectors of 4 blocks, key A in the first 6 bytes of each sector's last block. */
typedef struct { BYTE block[64][16]; int auth, ready; } ClCard;

static MemCard sle4442 = { 6, 256, 3, 0x07, 0x07, 0, { 0xFF, 0xFF, 0xFF } };
static MemCard sle4428 = { 3, 1024, 2, 0xFF, 0xFF, 0, { 0xFF, 0xFF } };
static ClCard cl = { .auth = -1 };
/* A reader holds one card; sel is the memory card type chosen by SCardControl or FF A4; longPin marks the
   reader that answers a PIN presentation with error counter, PIN bytes and 90 00 (the others with 90 and the counter). */
static struct { const char *name; MemCard *mem; int sel, longPin; BYTE key[6]; } readers[] = {
    { "ACS ACR38U 0", &sle4428, 0, 1 }, { "Contactless Reader 0", 0 }, { "ACS CCID USB Reader 0", &sle4442 } };
#define NREADERS 3
static const BYTE atr4442[] = { 0x3B, 0x04, 0xA2, 0x13, 0x10, 0x91 }, atr4428[] = { 0x3B, 0x04, 0x92, 0x23, 0x10, 0x91 };
static const BYTE atrCl[] = { 0x3B, 0x8F, 0x80, 0x01, 0x80, 0x4F, 0x0C, 0xA0, 0x00, 0x00, 0x03, 0x06, 0x03, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00, 0x6A };

static int contexts[64];
static struct { int used, reader; HANDLE ctx; DWORD proto; } cards[64];
#define CTX_BASE 0x10000
#define CARD_BASE 0x20000

static int context(HANDLE h) { return h >= CTX_BASE && h < CTX_BASE + 64 && contexts[h - CTX_BASE] ? (int)(h - CTX_BASE) : -1; }
static int card(HANDLE h) { return h >= CARD_BASE && h < CARD_BASE + 64 && cards[h - CARD_BASE].used ? (int)(h - CARD_BASE) : -1; }

static int reader(const char *a, const WCHAR *w)
{
    for (int r = 0; r < NREADERS; r++) {
        const char *n = readers[r].name;
        int i = 0;
        for (; n[i] && (a ? a[i] == n[i] : w[i] == (WCHAR)n[i]); i++) ;
        if (!n[i] && (a ? !a[i] : !w[i])) return r;
    }
    return -1;
}

static void powerDown(int r)
{
    if (readers[r].mem) readers[r].mem->verified = 0; else cl.auth = -1;
}

/* For the MCSCM stand-in: the memory card in a named reader, reached through a valid context. */
LONG StubContactCard(HANDLE hContext, const char *name, MemCard **out)
{
    int r = reader(name, 0);
    if (context(hContext) < 0) return E_INVALID_HANDLE;
    if (r < 0 || !readers[r].mem) return E_UNKNOWN_READER;
    *out = readers[r].mem;
    return OK;
}

LONG SCardEstablishContext(DWORD scope, const void *r1, const void *r2, HANDLE *ctx)
{
    for (int i = 0; i < 64; i++)
        if (!contexts[i]) { contexts[i] = 1; *ctx = CTX_BASE + i; return OK; }
    return E_NO_MEMORY;
}

LONG SCardReleaseContext(HANDLE ctx)
{
    int c = context(ctx);
    if (c < 0) return E_INVALID_HANDLE;
    contexts[c] = 0;
    for (int i = 0; i < 64; i++) if (cards[i].ctx == ctx) cards[i].used = 0;
    return OK;
}

LONG SCardListReadersW(HANDLE ctx, const WCHAR *groups, WCHAR *out, DWORD *len)
{
    DWORD need = 1, n = 0;
    for (int r = 0; r < NREADERS; r++) need += strlen(readers[r].name) + 1;
    if (out && *len < need) { *len = need; return E_INSUFFICIENT_BUFFER; }
    *len = need;
    for (int r = 0; out && r < NREADERS; r++)
        for (const char *s = readers[r].name; ; s++) { out[n++] = (WCHAR)*s; if (!*s) break; }
    if (out) out[n] = 0;
    return OK;
}

/* Share mode 3 (direct) reaches the reader without a card protocol; otherwise contact cards speak T0, contactless T1. */
LONG SCardConnectW(HANDLE ctx, const WCHAR *name, DWORD share, DWORD protocols, HANDLE *h, DWORD *active)
{
    int r = reader(0, name), i = 0;
    if (context(ctx) < 0) return E_INVALID_HANDLE;
    if (r < 0) return E_UNKNOWN_READER;
    DWORD proto = share == 3 ? 0 : readers[r].mem ? 1 : 2;
    if (share != 3 && !(protocols & proto)) return E_PROTO_MISMATCH;
    while (i < 64 && cards[i].used) i++;
    if (i == 64) return E_NO_MEMORY;
    cards[i].used = 1; cards[i].reader = r; cards[i].ctx = ctx; cards[i].proto = proto;
    *h = CARD_BASE + i;
    *active = proto;
    return OK;
}

/* Disposition 0 leaves the card powered; reset, unpower and eject end PIN verification and authentication. */
LONG SCardDisconnect(HANDLE h, DWORD disposition)
{
    int c = card(h);
    if (c < 0) return E_INVALID_HANDLE;
    cards[c].used = 0;
    if (disposition) powerDown(cards[c].reader);
    return OK;
}

LONG SCardBeginTransaction(HANDLE h) { return card(h) < 0 ? E_INVALID_HANDLE : OK; }
LONG SCardEndTransaction(HANDLE h, DWORD disposition) { return card(h) < 0 ? E_INVALID_HANDLE : OK; }

/* The reader's SET_CARD_TYPE control: one byte, 16 for SLE4428 and 18 for SLE4442 cards. */
LONG SCardControl(HANDLE h, DWORD code, const void *in, DWORD inLen, void *out, DWORD outLen, DWORD *returned)
{
    int c = card(h);
    if (c < 0) return E_INVALID_HANDLE;
    if (code != SET_CARD_TYPE || inLen < 1) return E_UNSUPPORTED_FEATURE;
    BYTE t = *(const BYTE *)in;
    readers[cards[c].reader].sel = t == 16 ? 3 : t == 18 ? 6 : 0;
    *returned = 0;
    return OK;
}

static int sw(BYTE *out, int n, BYTE sw1, BYTE sw2) { out[n] = sw1; out[n + 1] = sw2; return n + 2; }

/* Memory card pseudo-APDUs: FF A4 select type (05 SLE4428, 06 SLE4442), FF 20 present PIN, FF B0 read, FF D0 write. */
static int memApdu(int r, const BYTE *c, DWORD n, BYTE *out)
{
    MemCard *m = readers[r].mem;
    int addr = c[2] << 8 | c[3], len = c[4], i;
    if (c[1] == 0xA4) {
        readers[r].sel = n < 6 ? 0 : c[5] == 5 ? 3 : c[5] == 6 ? 6 : 0;
        return readers[r].sel == m->type ? sw(out, 0, 0x90, 0) : sw(out, 0, 0x6A, 0x81);
    }
    if (readers[r].sel != m->type) return sw(out, 0, 0x6A, 0x81);
    switch (c[1]) {
    case 0x20:
        if (m->err && len == m->pinlen && !memcmp(c + 5, m->pin, len)) { m->err = m->maxerr; m->verified = 1; }
        else if (m->err) { m->err &= m->err - 1; m->verified = 0; }
        if (!readers[r].longPin) return sw(out, 0, 0x90, m->err);
        out[0] = m->err;
        for (i = 0; i < m->pinlen; i++) out[1 + i] = m->verified ? m->pin[i] : 0;
        return sw(out, 1 + m->pinlen, 0x90, 0);
    case 0xB0:
        for (i = 0; i < len; i++) out[i] = addr + i < m->size ? m->mem[addr + i] : 0xFF;
        return sw(out, len, 0x90, 0);
    case 0xD0:
        if (!m->verified) return sw(out, 0, 0x69, 0x82);
        if (addr + len > m->size || n < 5u + len) return sw(out, 0, 0x6A, 0x82);
        memcpy(m->mem + addr, c + 5, len);
        return sw(out, 0, 0x90, 0);
    }
    return sw(out, 0, 0x6D, 0);
}

/* Contactless APDUs: FF 82 load key into the reader, FF 86 authenticate a block with it, FF B0 read and FF D6 write a 16-byte block. */
static int clApdu(int r, const BYTE *c, DWORD n, BYTE *out)
{
    int b = c[1] == 0x86 ? (n >= 10 ? c[7] : 64) : c[3];
    for (int s = 3; !cl.ready && s < 64; s += 4) /* first use: every sector's keys are FF FF FF FF FF FF */
        { memset(cl.block[s], 0xFF, 16); cl.block[s][6] = 0xFF; cl.block[s][7] = 0x07; cl.block[s][8] = 0x80; cl.block[s][9] = 0x69; }
    cl.ready = 1;
    switch (c[1]) {
    case 0x82:
        if (c[4] != 6 || n < 11) return sw(out, 0, 0x63, 0);
        memcpy(readers[r].key, c + 5, 6);
        return sw(out, 0, 0x90, 0);
    case 0x86:
        cl.auth = b < 64 && !memcmp(readers[r].key, cl.block[b | 3], 6) ? b / 4 : -1;
        return cl.auth < 0 ? sw(out, 0, 0x63, 0) : sw(out, 0, 0x90, 0);
    case 0xB0:
        if (b >= 64 || b / 4 != cl.auth) return sw(out, 0, 0x69, 0x82);
        memcpy(out, cl.block[b], 16);
        return sw(out, 16, 0x90, 0);
    case 0xD6:
        if (b >= 64 || b / 4 != cl.auth) return sw(out, 0, 0x69, 0x82);
        if (c[4] != 16 || n != 21) return sw(out, 0, 0x67, 0);
        memcpy(cl.block[b], c + 5, 16);
        return sw(out, 0, 0x90, 0);
    }
    return sw(out, 0, 0x6D, 0);
}

LONG SCardTransmit(HANDLE h, const SCARD_IO_REQUEST *sendPci, const BYTE *send, DWORD sendLen, SCARD_IO_REQUEST *recvPci, BYTE *recv, DWORD *recvLen)
{
    int c = card(h), n;
    BYTE out[300];
    if (c < 0) return E_INVALID_HANDLE;
    if (!cards[c].proto || !sendPci || sendPci->dwProtocol != cards[c].proto) return E_PROTO_MISMATCH;
    if (sendLen < 5 || send[0] != 0xFF) n = sw(out, 0, 0x6E, 0);
    else n = readers[cards[c].reader].mem ? memApdu(cards[c].reader, send, sendLen, out) : clApdu(cards[c].reader, send, sendLen, out);
    if ((DWORD)n > *recvLen) return E_INSUFFICIENT_BUFFER;
    memcpy(recv, out, n);
    *recvLen = n;
    return OK;
}

LONG SCardGetAttrib(HANDLE h, DWORD attr, BYTE *buf, DWORD *len)
{
    int c = card(h);
    if (c < 0) return E_INVALID_HANDLE;
    if (attr != ATTR_ATR_STRING) return E_UNSUPPORTED_FEATURE;
    MemCard *m = readers[cards[c].reader].mem;
    const BYTE *atr = !m ? atrCl : m->type == 6 ? atr4442 : atr4428;
    DWORD n = !m ? sizeof atrCl : sizeof atr4442;
    if (buf && *len < n) return E_INSUFFICIENT_BUFFER;
    if (buf) memcpy(buf, atr, n);
    *len = n;
    return OK;
}
