/* Stand-in for the two Windows kernel32.dll calls the smart-card code makes below the UI: LoadLibrary and FreeLibrary of a reader library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

static void *loaded[16];

/* "X.dll" is loaded as libX.so from this library's folder, as Mono resolves a DllImport. */
void *LoadLibrary(const char *fileName)
{
    Dl_info self;
    char path[4096], name[256];
    const char *slash;
    size_t n = strlen(fileName);
    if (n > 4 && strcmp(fileName + n - 4, ".dll") == 0)
        n -= 4;
    if (n >= sizeof(name) || !dladdr((void *)LoadLibrary, &self))
        return NULL;
    memcpy(name, fileName, n);
    name[n] = 0;
    slash = strrchr(self.dli_fname, '/');
    snprintf(path, sizeof(path), "%.*slib%s.so", slash ? (int)(slash - self.dli_fname + 1) : 0, self.dli_fname, name);
    void *h = dlopen(path, RTLD_NOW);
    for (int i = 0; h && i < 16; i++)
        if (!loaded[i]) { loaded[i] = h; break; }
    return h;
}

/* Only a handle LoadLibrary gave is a module; any other handle is refused, as Windows does. */
int FreeLibrary(void *handle)
{
    for (int i = 0; handle && i < 16; i++)
        if (loaded[i] == handle) { loaded[i] = NULL; return dlclose(handle) == 0; }
    return 0;
}
