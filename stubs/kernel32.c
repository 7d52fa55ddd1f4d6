/* Stand-in for the three kernel32.dll calls of ccaCryptIF on a host without Windows:
   LoadLibrary("X.dll") opens libX.so from the folder that holds this library,
   GetProcAddress is dlsym and FreeLibrary is dlclose. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

/* A static object, so that dladdr finds this copy of the library even when another copy is loaded. */
static const char anchor = 0;

void *LoadLibrary(const char *fileName)
{
    Dl_info self = { 0 };
    char path[4096];
    const char *slash;
    size_t nameLen = strlen(fileName);
    int dirLen = 0;

    if (nameLen > 4 && strcasecmp(fileName + nameLen - 4, ".dll") == 0) nameLen -= 4;
    if (dladdr(&anchor, &self) && (slash = strrchr(self.dli_fname, '/')) != NULL)
        dirLen = (int)(slash - self.dli_fname + 1);
    snprintf(path, sizeof path, "%.*slib%.*s.so", dirLen, self.dli_fname, (int)nameLen, fileName);
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
