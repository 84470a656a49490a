/* Stand-in for the SCM memory-card library MCSCM.dll: MCard calls acting on the contact cards of the winscard.dll stand-in (libwinscard.so beside it). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>

typedef uint32_t DWORD;
typedef int32_t LONG;
typedef uint8_t BYTE;
typedef uintptr_t HANDLE;
/* Same layout as in winscard.c. */
typedef struct { int32_t type, size, pinlen; BYTE err, maxerr, verified, pin[3], mem[1024]; } MemCard;

#define E_INVALID_HANDLE ((LONG)0x80100003)
#define MCARD_E(n) ((LONG)(0xA0100800u + (n)))
#define MCARD_W(n) ((LONG)(0xA0100865u + (n)))
#define E_NOT_INITIALIZED MCARD_E(0x03)
#define E_UNKNOWN_CARD MCARD_E(0x05)
#define E_INVALID_PARAMETER MCARD_E(0x12)
#define E_INVALID_MEMORY_RANGE MCARD_E(0x24)
#define E_INVALID_MEMORY_ZONE_ID MCARD_E(0x31)
#define E_INVALID_PIN_ID MCARD_E(0x32)
#define W_PIN_VERIFY_NEEDED MCARD_W(0x11)
#define W_PIN_VERIFY_FAILED MCARD_W(0x12)
#define W_NO_PIN_ATTEMPTS_LEFT MCARD_W(0x13)
#define CTX_BASE 0x30000
#define CARD_BASE 0x40000

static MemCard *contexts[64], *cards[64];
static LONG (*contactCard)(HANDLE, const char *, MemCard **);

static MemCard *context(HANDLE h) { return h >= CTX_BASE && h < CTX_BASE + 64 ? contexts[h - CTX_BASE] : 0; }
static MemCard *card(HANDLE h) { return h >= CARD_BASE && h < CARD_BASE + 64 ? cards[h - CARD_BASE] : 0; }

static HANDLE add(MemCard **table, MemCard *m, HANDLE base)
{
    for (int i = 0; i < 64; i++) if (!table[i]) { table[i] = m; return base + i; }
    return 0;
}

/* The reader's PC/SC context and name; the card state lives in the winscard stand-in loaded from this library's folder. */
LONG MCardInitialize(HANDLE hSCardContext, const char *reader, HANDLE *hMCardContext, DWORD *version)
{
    MemCard *m;
    if (!contactCard) {
        Dl_info self;
        char path[4096];
        dladdr((void *)MCardInitialize, &self);
        strncpy(path, self.dli_fname, sizeof path - 20);
        path[sizeof path - 20] = 0;
        char *slash = strrchr(path, '/');
        strcpy(slash ? slash + 1 : path, "libwinscard.so");
        void *lib = dlopen(path, RTLD_NOW);
        if (lib) contactCard = (LONG (*)(HANDLE, const char *, MemCard **))dlsym(lib, "StubContactCard");
        if (!contactCard) return E_NOT_INITIALIZED;
    }
    LONG rc = contactCard(hSCardContext, reader, &m);
    if (rc) return rc;
    if (!(*hMCardContext = add(contexts, m, CTX_BASE))) return E_NOT_INITIALIZED;
    *version = 0x00010000;
    return 0;
}

LONG MCardShutdown(HANDLE hMCardContext)
{
    if (!context(hMCardContext)) return E_INVALID_HANDLE;
    contexts[hMCardContext - CTX_BASE] = 0;
    return 0;
}

/* Card type 0 takes the card as it is; another type must be the card's. */
LONG MCardConnect(HANDLE hMCardContext, DWORD mode, DWORD type, HANDLE *hCard)
{
    MemCard *m = context(hMCardContext);
    if (!m) return E_INVALID_HANDLE;
    if (type && type != (DWORD)m->type) return E_UNKNOWN_CARD;
    if (!(*hCard = add(cards, m, CARD_BASE))) return E_INVALID_PARAMETER;
    m->verified = 0;
    return 0;
}

LONG MCardDisconnect(HANDLE hCard, DWORD disposition)
{
    MemCard *m = card(hCard);
    if (!m) return E_INVALID_HANDLE;
    cards[hCard - CARD_BASE] = 0;
    m->verified = 0;
    return 0;
}

/* Attributes: 0 card type, 1 protocol (1 two-wire, 2 three-wire), 4 PIN (length, error counter). */
LONG MCardGetAttrib(HANDLE hCard, DWORD attr, BYTE *value, DWORD *len)
{
    MemCard *m = card(hCard);
    if (!m) return E_INVALID_HANDLE;
    if (attr == 0 || attr == 1) { value[0] = attr == 0 ? (BYTE)m->type : m->type == 6 ? 1 : 2; *len = 1; }
    else if (attr == 4) { value[0] = (BYTE)m->pinlen; value[1] = m->err; *len = 2; }
    else return E_INVALID_PARAMETER;
    return 0;
}

/* A wrong PIN clears one bit of the error counter; the right one refills it. A zero counter refuses every PIN. */
LONG MCardVerifyPIN(HANDLE hCard, BYTE pinNumber, const BYTE *pin, DWORD len)
{
    MemCard *m = card(hCard);
    if (!m) return E_INVALID_HANDLE;
    if (pinNumber) return E_INVALID_PIN_ID;
    if (!m->err) return W_NO_PIN_ATTEMPTS_LEFT;
    if (len != (DWORD)m->pinlen || memcmp(pin, m->pin, len)) { m->err &= m->err - 1; m->verified = 0; return W_PIN_VERIFY_FAILED; }
    m->err = m->maxerr;
    m->verified = 1;
    return 0;
}

LONG MCardChangePIN(HANDLE hCard, BYTE pinNumber, const BYTE *oldPin, DWORD oldLen, const BYTE *newPin, DWORD newLen)
{
    MemCard *m = card(hCard);
    if (!m) return E_INVALID_HANDLE;
    if (pinNumber) return E_INVALID_PIN_ID;
    if (!m->verified) return W_PIN_VERIFY_NEEDED;
    if (oldLen != (DWORD)m->pinlen || memcmp(oldPin, m->pin, oldLen)) return W_PIN_VERIFY_FAILED;
    if (newLen != (DWORD)m->pinlen) return E_INVALID_PARAMETER;
    memcpy(m->pin, newPin, newLen);
    return 0;
}

static LONG range(MemCard *m, BYTE zone, DWORD offset, DWORD len)
{
    if (!m) return E_INVALID_HANDLE;
    if (zone) return E_INVALID_MEMORY_ZONE_ID;
    return offset + len > (DWORD)m->size ? E_INVALID_MEMORY_RANGE : 0;
}

LONG MCardReadMemory(HANDLE hCard, BYTE zone, DWORD offset, BYTE *buffer, DWORD *len)
{
    MemCard *m = card(hCard);
    LONG rc = range(m, zone, offset, *len);
    if (!rc) memcpy(buffer, m->mem + offset, *len);
    return rc;
}

LONG MCardWriteMemory(HANDLE hCard, BYTE zone, DWORD offset, const BYTE *buffer, DWORD *len)
{
    MemCard *m = card(hCard);
    LONG rc = range(m, zone, offset, *len);
    if (!rc && !m->verified) rc = W_PIN_VERIFY_NEEDED;
    if (!rc) memcpy(m->mem + offset, buffer, *len);
    return rc;
}
