/* Stand-in for the printer driver's native utility library ZXPS9DrvUtils.dll: a simulated printer; commands return 1 (success) and keep what they set;
   what the COM library shows lives in the COM stand-in's state (stubs/ZMOTIFPRINTERLib), which hands over its accessors when it loads. */
#include <stdint.h>
#include <stdio.h>

typedef uint16_t WCHAR;
#define KEY_LEN 64

/* Printer state set by the commands below. */
static WCHAR passkey[KEY_LEN];
static int32_t radioOn, doorSensorOn = 1, cardFeedOn = 1, clutchOn, eraseCard, mediaAuthConfig;
static int32_t fans[8], rfStates[8], engaged[16], motors[16], panelsAdvanced, transport, ejected;
static int32_t cleanings[8], lamCleanings[8], initialized[16], calibrations[16], nextJobId = 1;

/* The text at a path of the COM stand-in's state; setting 0 restores the element as loaded. */
static const WCHAR *(*get)(const char *path);
static void (*set)(const char *path, const WCHAR *value);

void SetPrinterState(const WCHAR *(*getter)(const char *), void (*setter)(const char *, const WCHAR *)) { get = getter; set = setter; }

static int equal(const WCHAR *a, const WCHAR *b)
{
    static const WCHAR none[1];
    if (!a) a = none;
    while (*a && *a == *b) { a++; b++; }
    return *a == *b;
}

static void copy(WCHAR *to, const WCHAR *from, int size)
{
    int i = 0;
    for (; from && from[i] && i < size - 1; i++) to[i] = from[i];
    to[i] = 0;
}

/* A file named by a UTF-16 path (ASCII range) that can be opened for reading. */
static int readable(const WCHAR *path)
{
    char name[1024];
    int i = 0;
    FILE *f;
    for (; path && path[i] && i < 1023; i++) name[i] = (char) path[i];
    name[i] = 0;
    if (!(f = fopen(name, "rb"))) return 0;
    fclose(f);
    return 1;
}

static int32_t slot(int32_t *table, int size, int32_t index, int32_t value)
{
    if (index < 0 || index >= size) return 0;
    table[index] = value;
    return 1;
}

int32_t SetPasskey(const WCHAR *printer, const WCHAR *oldPassKey, const WCHAR *newPassKey)
{
    if (!equal(oldPassKey, passkey)) return 0;
    copy(passkey, newPassKey, KEY_LEN);
    return 1;
}

int32_t SetEncryptionKey(const WCHAR *printer, const WCHAR *curPassKey, const WCHAR *newKey)
{
    if (!equal(curPassKey, passkey)) return 0;
    set("device_info/encryption_key", newKey);
    return 1;
}

int32_t SetHostAuthenticationKey(const WCHAR *printer, const WCHAR *curPassKey, const WCHAR *newKey)
{
    if (!equal(curPassKey, passkey)) return 0;
    set("device_info/authentication_key", newKey);
    return 1;
}

int32_t SetPrinterLockKey(const WCHAR *printer, const WCHAR *curPassKey, const WCHAR *curLockKey, const WCHAR *newLockKey)
{
    if (!equal(curPassKey, passkey) || !equal(curLockKey, get("device_info/lock_key"))) return 0;
    set("device_info/lock_key", newLockKey);
    return 1;
}

int32_t SetWirelessRadioState(const WCHAR *printer, int32_t state) { radioOn = state; return 1; }
int32_t AdvanceMedia(const WCHAR *printer, int32_t panel) { panelsAdvanced++; return 1; }
int32_t CleanPrinter(const WCHAR *printer, int32_t path) { return slot(cleanings, 8, path, cleanings[path & 7] + 1); }

/* Path 0 starts the laminator's cleaning (its heaters off), path 3 ends it. */
int32_t CleanLaminator(const WCHAR *printer, int32_t path)
{
    if (path == 0 || path == 3) set("laminator/heaters", path ? u"enabled" : u"disabled");
    return slot(lamCleanings, 8, path, lamCleanings[path & 7] + 1);
}

int32_t EngageComponent(const WCHAR *printer, int32_t component, int32_t engage) { return slot(engaged, 16, component, engage); }
int32_t InitializeSystem(const WCHAR *printer, int32_t system) { return slot(initialized, 16, system, 1); }

int32_t MotorControl(const WCHAR *printer, int32_t motor, int32_t state, int32_t direction, int32_t speed, double rpm, int32_t duration)
{
    return slot(motors, 16, motor, state);
}

/* Type 2 restores the factory adjustments. */
int32_t RestoreBackupConfiguration(const WCHAR *printer, int32_t type)
{
    if (type == 2) { set("configuration/imaging_parameters/user_power_adjustments", 0); set("configuration/mech_adjustments", 0); set("configuration/ribbon_sensor_offset", 0); }
    return 1;
}

int32_t Calibrate(const WCHAR *printer, int32_t operation, int32_t type, double speed, double torque)
{
    return slot(calibrations, 16, operation, calibrations[operation & 15] + 1);
}

int32_t SetClutchState(const WCHAR *printer, int32_t state) { clutchOn = state; return 1; }
int32_t SetFanState(const WCHAR *printer, int32_t fan, int32_t enabled) { return slot(fans, 8, fan, enabled); }
int32_t SetMediaAuthConfiguration(const WCHAR *printer, int32_t config) { mediaAuthConfig = config; return 1; }
int32_t SetRFState(const WCHAR *printer, int32_t radio, int32_t enable, int32_t module) { return slot(rfStates, 8, radio, enable); }
int32_t SendTransportCommand(const WCHAR *printer, int32_t command) { transport = command; return 1; }
int32_t EnableDoorSensor(const WCHAR *printer, int32_t enable) { doorSensorOn = enable; return 1; }
int32_t SetEraseCard(const WCHAR *printer, int32_t erase) { eraseCard = erase; return 1; }

int32_t EnableCardFeed(const WCHAR *printer, int32_t enable) { cardFeedOn = enable; return 1; }
int32_t EjectCard(const WCHAR *printer, int32_t action) { ejected++; return 1; }

/* Prints the image files (the back one may be absent); returns the job id, 0 when the front image can't be read or feeding is off. */
int32_t PrintCard(const WCHAR *printer, const WCHAR *frontImage, const WCHAR *backImage)
{
    if (!cardFeedOn || !readable(frontImage) || (backImage && backImage[0] && !readable(backImage))) return 0;
    return nextJobId++;
}
