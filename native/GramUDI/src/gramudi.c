/* GramUDI: reads Thermo Galactic GRAMS *.SPC spectra files for ELROTIA.Plugins.Input.GRAMS (GramsUDIWrapper, GRAMS, frmGrams).
 *
 * Format read (the published SPC file layout, new little-endian form, fversn 0x4B): a 512-byte main header,
 * then an X array of fnpts float32 when TXVALS is set, then fnsub subfiles, each a 32-byte subheader followed by
 * fnpts Y values: float32 when the exponent byte is 0x80, else int32 (int16 with TSPREC) scaled by 2^(exp-32)
 * (2^(exp-16)). Without TXVALS the X values are evenly spaced from ffirst to flast. Files whose subfiles carry
 * their own X arrays (TXYXYS) and the old 0x4D form are not read.
 *
 * A session (openudi .. closeudi) holds a list of added files; import reads one of them. For file i:
 * rows = subfiles (samples), X columns = points, Y columns = 0 (a single SPC file has no response values);
 * the data array is rows x points, row-major; row names are the file name (with "_k" per subfile when there
 * are several); column names are the X values. Every function returns 0 on success, non-zero on failure, and
 * the pointers it hands out stay valid until closeudi (or the next openudi).
 * The C# side passes bool as a 4-byte BOOL and int/float as 32-bit values. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>

#define EXPORT __attribute__((visibility("default")))

#define TSPREC 0x01
#define TMULTI 0x04
#define TXYXYS 0x40
#define TXVALS 0x80

typedef struct {                /* THeader in GramsUDIWrapper.cs, same field order */
    uint32_t NumXVar, NumSams, NumYVar;
    float FirstX, LastX, StepX;
    int32_t NoMetaInfo;
    char *pszMetaInfo;
    uint32_t XType, YType, ZType;
} THeader;

typedef struct {
    char *path;
    int imported;
    THeader header;
    float *data;                /* NumSams x NumXVar */
    char **rownames, **colnames, **yvalues;
    char comment[131];
} SpcFile;

static SpcFile *files;
static int nfiles;

static void free_names(char **names, int n)
{
    if (!names) return;
    for (int i = 0; i < n; i++) free(names[i]);
    free(names);
}

static void free_all(void)
{
    for (int i = 0; i < nfiles; i++) {
        free(files[i].path);
        free(files[i].data);
        free_names(files[i].rownames, files[i].header.NumSams);
        free_names(files[i].colnames, files[i].header.NumXVar);
        free(files[i].yvalues);
    }
    free(files);
    files = NULL;
    nfiles = 0;
}

static int32_t rd_i32(const unsigned char *p) { return (int32_t)(p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24); }
static int16_t rd_i16(const unsigned char *p) { return (int16_t)(p[0] | p[1] << 8); }
static float rd_f32(const unsigned char *p) { float f; uint32_t u = (uint32_t)rd_i32(p); memcpy(&f, &u, 4); return f; }
static double rd_f64(const unsigned char *p) { double d; uint64_t u = 0; for (int i = 7; i >= 0; i--) u = u << 8 | p[i]; memcpy(&d, &u, 8); return d; }

/* Reads and checks the main header; returns the open file positioned after it, or NULL. */
static FILE *open_spc(const char *path, unsigned char *hdr)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return NULL;
    if (fread(hdr, 1, 512, f) != 512 || hdr[1] != 0x4B || (hdr[0] & TXYXYS) ||
        rd_i32(hdr + 4) <= 0 || rd_i32(hdr + 4) > 10000000) {
        fclose(f);
        return NULL;
    }
    return f;
}

static char *dup_str(const char *s) { char *d = malloc(strlen(s) + 1); strcpy(d, s); return d; }

static int read_spc(SpcFile *sf)
{
    unsigned char hdr[512], sub[32];
    FILE *f = open_spc(sf->path, hdr);
    if (!f) return 1;
    int flags = hdr[0], npts = rd_i32(hdr + 4);
    int nsub = (flags & TMULTI) ? rd_i32(hdr + 24) : 1;
    if (nsub < 1 || nsub > 1000000) { fclose(f); return 1; }
    double first = rd_f64(hdr + 8), last = rd_f64(hdr + 16);
    float *x = malloc(sizeof(float) * npts);
    float *data = malloc(sizeof(float) * (size_t)npts * nsub);
    unsigned char *buf = malloc((size_t)npts * 4);
    int ok = x && data && buf;
    if (ok && (flags & TXVALS)) {
        ok = fread(buf, 4, npts, f) == (size_t)npts;
        for (int j = 0; ok && j < npts; j++) x[j] = rd_f32(buf + 4 * j);
    } else if (ok) {
        for (int j = 0; j < npts; j++) x[j] = (float)(npts > 1 ? first + (last - first) * j / (npts - 1) : first);
    }
    for (int s = 0; ok && s < nsub; s++) {
        ok = fread(sub, 1, 32, f) == 32;
        int exp = ok ? (signed char)(((flags & TMULTI) ? sub[1] : hdr[3])) : 0;
        int width = (exp == -128) ? 4 : ((flags & TSPREC) ? 2 : 4);
        ok = ok && fread(buf, width, npts, f) == (size_t)npts;
        for (int j = 0; ok && j < npts; j++) {
            float *y = &data[(size_t)s * npts + j];
            if (exp == -128) *y = rd_f32(buf + 4 * j);
            else if (width == 2) *y = (float)ldexp(rd_i16(buf + 2 * j), exp - 16);
            else *y = (float)ldexp(rd_i32(buf + 4 * j), exp - 32);
        }
    }
    fclose(f);
    free(buf);
    if (!ok) { free(x); free(data); return 1; }

    /* sample names from the file name, column names from the X values */
    const char *base = strrchr(sf->path, '/');
    base = base ? base + 1 : sf->path;
    char name[1024];
    snprintf(name, sizeof name, "%s", base);
    char *dot = strrchr(name, '.');
    if (dot) *dot = 0;
    sf->rownames = malloc(sizeof(char *) * nsub);
    for (int s = 0; s < nsub; s++) {
        char row[1100];
        if (nsub > 1) snprintf(row, sizeof row, "%s_%d", name, s + 1); else snprintf(row, sizeof row, "%s", name);
        sf->rownames[s] = dup_str(row);
    }
    sf->colnames = malloc(sizeof(char *) * npts);
    for (int j = 0; j < npts; j++) {
        char col[32];
        snprintf(col, sizeof col, "%g", x[j]);
        sf->colnames[j] = dup_str(col);
    }
    sf->yvalues = malloc(sizeof(char *));
    memcpy(sf->comment, hdr + 88, 130);
    sf->comment[130] = 0;
    sf->header = (THeader){ (uint32_t)npts, (uint32_t)nsub, 0, x[0], x[npts - 1],
                            npts > 1 ? (x[npts - 1] - x[0]) / (npts - 1) : 0, sf->comment[0] == 0, sf->comment,
                            hdr[28], hdr[29], hdr[30] };
    sf->data = data;
    sf->imported = 1;
    free(x);
    return 0;
}

static SpcFile *imported_file(const int *index)
{
    if (!index || *index < 0 || *index >= nfiles || !files[*index].imported) return NULL;
    return &files[*index];
}

EXPORT int openudi(void) { free_all(); return 0; }
EXPORT int closeudi(void) { free_all(); return 0; }

EXPORT int addfile(const char *fileName)
{
    unsigned char hdr[512];
    FILE *f = open_spc(fileName, hdr);
    if (!f) return 1;
    fclose(f);
    SpcFile *grown = realloc(files, sizeof(SpcFile) * (nfiles + 1));
    if (!grown) return 1;
    files = grown;
    memset(&files[nfiles], 0, sizeof(SpcFile));
    files[nfiles++].path = dup_str(fileName);
    return 0;
}

/* type is true for an SPC file; collection files (false) are not read here, so they are never valid. */
EXPORT int isvalidfile(const char *fileName, int type, int *isValid)
{
    unsigned char hdr[512];
    FILE *f = type ? open_spc(fileName, hdr) : NULL;
    if (f) fclose(f);
    if (isValid) *isValid = f != NULL;
    return 0;
}

EXPORT int import(int *fileIndex, int bReadVarNames)
{
    if (!fileIndex || *fileIndex < 0 || *fileIndex >= nfiles) return 1;
    return files[*fileIndex].imported ? 0 : read_spc(&files[*fileIndex]);
}

EXPORT int importall(void)
{
    for (int i = 0; i < nfiles; i++)
        if (import(&i, 1) != 0) return 1;
    return 0;
}

#define GETTER(fn, type, expr) EXPORT int fn(int *fileIndex, type out) \
    { SpcFile *sf = imported_file(fileIndex); if (!sf || !out) return 1; *out = expr; return 0; }
GETTER(getnumberofrows, int *, (int)sf->header.NumSams)
GETTER(getnumberofxcols, int *, (int)sf->header.NumXVar)
GETTER(getnumberofycols, int *, 0)
GETTER(getdataarray, float **, sf->data)
GETTER(getcolnames, char ***, sf->colnames)
GETTER(getyvalues, char ***, sf->yvalues)
GETTER(getheader, THeader **, &sf->header)

EXPORT int getrownames(int *fileIndex, int *nSampleNameIndex, char ***dataRowNames)
{
    SpcFile *sf = imported_file(fileIndex);
    if (!sf || !dataRowNames) return 1;
    *dataRowNames = sf->rownames;
    return 0;
}
