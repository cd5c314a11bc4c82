/* Stand-in for kernel32.dll (Windows) under Mono on Linux, built as libkernel32.so.
 * Only the functions the program declares:
 *   LoadLibrary, FreeLibrary   ELROTIA.Plugins.Input.{GRAMS, NetCDF, UnscFileReader} and ELROTIA.Plugins.Output.JCamp
 *                              ("kernel32"), ELROTIA.Plugins.ResultViewer, ELROTIA.Plugins.ResultViewer.Statistics and
 *                              ELROTIA.Plugins.Analysis.{SVM, UnivariateStatistics} ("kernel32.dll"): dlopen/dlclose
 *   GlobalAlloc, GlobalLock, GlobalUnlock                       ClipBoardHelper (ELROTIA.Plugins.MatrixViewer.Plots): plain zeroed memory
 *   RtlMoveMemory (declared as CopyMemory)                      Matrix (ELROTIA.Interfaces): memmove
 *   CloseHandle                                                 Authorizer (Activation): no handles exist here
 * LoadLibrary takes a Windows DLL name or path; as Mono does for DllImport, "dir/X.dll" is also tried as
 * "dir/libX.so", and a name without a folder is looked for in the folder of this library (the application
 * folder, where Windows looks first). The handle is a small number, since some callers keep it in an int. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <strings.h>

#define MAX_MODULES 64
static void *modules[MAX_MODULES + 1];

static void *open_path(const char *dir, const char *file)
{
    char path[4096];
    size_t n = strlen(file);
    snprintf(path, sizeof path, "%s%s", dir, file);
    void *h = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
    if (!h && n > 4 && strcasecmp(file + n - 4, ".dll") == 0) {
        snprintf(path, sizeof path, "%slib%.*s.so", dir, (int)(n - 4), file);
        h = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
    }
    return h;
}

intptr_t LoadLibrary(const char *name)
{
    char dir[4096] = "";
    const char *slash;
    void *h;
    Dl_info info;
    if (!name || !*name) return 0;
    slash = strrchr(name, '/');
    if (slash) {
        snprintf(dir, sizeof dir, "%.*s", (int)(slash - name + 1), name);
        h = open_path(dir, slash + 1);
    } else {
        h = 0;
        if (dladdr((void *)LoadLibrary, &info) && info.dli_fname && strrchr(info.dli_fname, '/')) {
            snprintf(dir, sizeof dir, "%.*s", (int)(strrchr(info.dli_fname, '/') - info.dli_fname + 1), info.dli_fname);
            h = open_path(dir, name);
        }
        if (!h) h = open_path("", name);
    }
    if (!h) return 0;
    for (int i = 1; i <= MAX_MODULES; i++)
        if (!modules[i]) { modules[i] = h; return i; }
    dlclose(h);
    return 0;
}

int FreeLibrary(int module)
{
    if (module < 1 || module > MAX_MODULES || !modules[module]) return 0;
    dlclose(modules[module]);
    modules[module] = 0;
    return 1;
}

/* Memory is always zeroed (GHND asks for that) and fixed, so the handle is the pointer itself. */
void *GlobalAlloc(unsigned flags, unsigned bytes) { return calloc(1, bytes ? bytes : 1); }
void *GlobalLock(void *mem) { return mem; }
/* 0 = the block is no longer locked. */
int GlobalUnlock(void *mem) { return 0; }

void RtlMoveMemory(void *dest, const void *src, unsigned length) { memmove(dest, src, length); }

int CloseHandle(void *handle) { return 0; }
