/* UnscReader: reads the legacy data files (*.00D ...) and model files (*.10M ...) for ELROTIA.Plugins.Input.UnscFileReader
 * (UnscFileReaderWrapper, UnscFileReader).
 *
 * Layout read (plain text, one item a line, fields separated by tabs):
 *   UNSC <fileVersion> <appVersion> <fileTypeCode>   first line; fileTypeCode 0 = a data file, else the model type
 *                                                    (fileType in UnscFileReader.cs: 1011 PCA, 1041 PLS1, ...)
 *   CREATOR <text>                                   optional
 *   PCS <total> <optimal>                            optional (models)
 *   INFO <validation> <calibration> <center> <initialguess> <modelsize> <rotatedpcs>     optional
 *   MATRIX <id> <rows> <cols> [<planes>]             a matrix of TMatrixID id (0 = the raw data of a data file),
 *     ROWNAMES <name>...                             then optionally its sample names,
 *     COLNAMES <name>...                             its variable names,
 *     LEVELS <col> <label>...                        category variables: column col (from 0) holds level numbers
 *     <cols values>                                  and rows*planes lines of values ("m" or empty = missing)
 *   SAMPLESET <name> <type> <interval>               optional, repeatable: a named set of rows, e.g. "1-3,5"
 *   VARSET <name> <type> <interval>                  the same for variables (type 0 test, 1 validation, 2 calibration)
 *   PRETREAT <text>                                  optional, repeatable: pretreatment descriptions (getMiscInfo)
 * Return codes: 1 = done (DLL_OK), -1 = cannot open, -2 = not this layout, -3 = no such matrix or handle.
 * A file is read whole by openFileReaderHandle; strings handed out stay valid until closeFileHandle. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define OK 1
#define E_OPEN (-1)
#define E_LAYOUT (-2)
#define E_NONE (-3)
#define MAXF 64
#define MAXM 256
#define MAXS 64

typedef struct { int id, NumRows, NumColumns, NumPlanes; float *aData; } TMatrix;        /* ELROTIA.Interfaces TMatrix */
typedef struct { int32_t l[5]; float wa, wb; int32_t v[14]; } TVarProps;                    /* UnscFileReader.cs */
typedef struct { int32_t l[5]; float wa, wb; int32_t s[5]; char wLevelName[40]; } TSampleProps;
typedef struct { char SetName[40]; int32_t lSetType, lSetDataType; char Interval[5000]; int32_t lInter, lReserved[8]; } TSet;
typedef struct { int32_t l[7]; float good, bad; char OmitVarSet[5000]; } TEMSCData;
typedef struct { int32_t v[4]; } TRecalcInfo;
typedef struct { int32_t nCount; char **Values; } TTransInfo;

typedef struct {
    int id, rows, cols, planes;
    float *data;
    char **rownames, **colnames;
    char ***levels;          /* per column: NULL or its category labels */
    int *nlevels;
} Mat;

typedef struct {
    int used, version, appversion, typecode, pcs[2], info[6];
    char creator[256];
    Mat mats[MAXM];
    int nmats;
    TSet samplesets[MAXS], varsets[MAXS];
    int nsamplesets, nvarsets;
    char **pretreat;
    int npretreat;
    TTransInfo trans;
} UFile;

static UFile *handles[MAXF + 1];

/* Splits line at tabs in place; returns the number of fields (at most max). */
static int split(char *line, char **f, int max)
{
    int n = 0;
    line[strcspn(line, "\r\n")] = 0;
    for (char *p = line; n < max; p++) {
        f[n++] = p;
        p = strchr(p, '\t');
        if (!p) break;
        *p = 0;
    }
    return n;
}

static char **names_from(char **f, int n, int count)
{
    char **names = calloc(count ? count : 1, sizeof(char *));
    for (int i = 0; i < count; i++) names[i] = strdup(i < n ? f[i] : "");
    return names;
}

static void free_names(char **names, int n)
{
    if (!names) return;
    for (int i = 0; i < n; i++) free(names[i]);
    free(names);
}

static void free_file(UFile *u)
{
    for (int m = 0; m < u->nmats; m++) {
        Mat *x = &u->mats[m];
        free(x->data);
        free_names(x->rownames, x->rows);
        free_names(x->colnames, x->cols);
        for (int c = 0; x->levels && c < x->cols; c++) free_names(x->levels[c], x->nlevels[c]);
        free(x->levels);
        free(x->nlevels);
    }
    free_names(u->pretreat, u->npretreat);
    free(u);
}

static int parse(FILE *fp, UFile *u)
{
    static char line[1 << 20];
    char *f[8192];
    if (!fgets(line, sizeof line, fp) || split(line, f, 4) < 4 || strcmp(f[0], "UNSC") != 0) return E_LAYOUT;
    u->version = atoi(f[1]);
    u->appversion = atoi(f[2]);
    u->typecode = atoi(f[3]);
    Mat *cur = NULL;
    int row = 0;           /* value lines still expected for cur */
    while (fgets(line, sizeof line, fp)) {
        int n = split(line, f, 8192);
        if (cur && strcmp(f[0], "ROWNAMES") == 0) cur->rownames = names_from(f + 1, n - 1, cur->rows);
        else if (cur && strcmp(f[0], "COLNAMES") == 0) cur->colnames = names_from(f + 1, n - 1, cur->cols);
        else if (cur && strcmp(f[0], "LEVELS") == 0 && n > 1 && atoi(f[1]) >= 0 && atoi(f[1]) < cur->cols) {
            int c = atoi(f[1]);
            cur->levels[c] = names_from(f + 2, n - 2, n - 2);
            cur->nlevels[c] = n - 2;
        } else if (cur && row < cur->rows * cur->planes) {
            float *dst = cur->data + (size_t)row++ * cur->cols;
            for (int c = 0; c < cur->cols; c++) {
                char *end;
                dst[c] = NAN;
                if (c < n && f[c][0] && strcmp(f[c], "m") != 0) {
                    float v = strtof(f[c], &end);
                    if (*end == 0) dst[c] = v;
                }
            }
        } else if (strcmp(f[0], "MATRIX") == 0 && n >= 4 && u->nmats < MAXM) {
            cur = &u->mats[u->nmats++];
            cur->id = atoi(f[1]);
            cur->rows = atoi(f[2]);
            cur->cols = atoi(f[3]);
            cur->planes = n > 4 ? atoi(f[4]) : 1;
            if (cur->rows < 0 || cur->cols < 0 || cur->planes < 1) return E_LAYOUT;
            cur->data = malloc(sizeof(float) * ((size_t)cur->rows * cur->cols * cur->planes + 1));
            cur->levels = calloc(cur->cols + 1, sizeof(char **));
            cur->nlevels = calloc(cur->cols + 1, sizeof(int));
            row = 0;
        } else if (strcmp(f[0], "CREATOR") == 0 && n > 1) snprintf(u->creator, sizeof u->creator, "%s", f[1]);
        else if (strcmp(f[0], "PCS") == 0) { for (int i = 0; i < 2 && i + 1 < n; i++) u->pcs[i] = atoi(f[i + 1]); }
        else if (strcmp(f[0], "INFO") == 0) { for (int i = 0; i < 6 && i + 1 < n; i++) u->info[i] = atoi(f[i + 1]); }
        else if ((strcmp(f[0], "SAMPLESET") == 0 || strcmp(f[0], "VARSET") == 0) && n >= 4) {
            int sample = f[0][0] == 'S';
            int *count = sample ? &u->nsamplesets : &u->nvarsets;
            if (*count >= MAXS) continue;
            TSet *s = sample ? &u->samplesets[(*count)++] : &u->varsets[(*count)++];
            snprintf(s->SetName, sizeof s->SetName, "%s", f[1]);
            s->lSetType = atoi(f[2]);
            snprintf(s->Interval, sizeof s->Interval, "%s", f[3]);
        } else if (strcmp(f[0], "PRETREAT") == 0 && n > 1) {
            u->pretreat = realloc(u->pretreat, sizeof(char *) * (u->npretreat + 1));
            u->pretreat[u->npretreat++] = strdup(f[1]);
        }
    }
    for (int m = 0; m < u->nmats; m++) {          /* names a file leaves out are numbered */
        Mat *x = &u->mats[m];
        char name[32];
        if (!x->rownames) { x->rownames = calloc(x->rows + 1, sizeof(char *)); for (int i = 0; i < x->rows; i++) { snprintf(name, sizeof name, "%d", i + 1); x->rownames[i] = strdup(name); } }
        if (!x->colnames) { x->colnames = calloc(x->cols + 1, sizeof(char *)); for (int i = 0; i < x->cols; i++) { snprintf(name, sizeof name, "%d", i + 1); x->colnames[i] = strdup(name); } }
    }
    return OK;
}

static UFile *get(int h) { return h >= 1 && h <= MAXF ? handles[h] : NULL; }

static Mat *find(UFile *u, int id)
{
    for (int m = 0; u && m < u->nmats; m++)
        if (u->mats[m].id == id) return &u->mats[m];
    return NULL;
}

EXPORT int openFileReaderHandle(const char *sSampleName, int *hFile)
{
    if (hFile) *hFile = 0;
    FILE *fp = sSampleName ? fopen(sSampleName, "r") : NULL;
    if (!fp || !hFile) { if (fp) fclose(fp); return E_OPEN; }
    UFile *u = calloc(1, sizeof(UFile));
    int ret = parse(fp, u);
    fclose(fp);
    int h = 1;
    while (h <= MAXF && handles[h]) h++;
    if (ret != OK || h > MAXF) { free_file(u); return ret != OK ? ret : E_OPEN; }
    handles[h] = u;
    *hFile = h;
    return OK;
}

EXPORT int closeFileHandle(int hFile)
{
    UFile *u = get(hFile);
    if (!u) return E_NONE;
    free_file(u);
    handles[hFile] = NULL;
    return OK;
}

EXPORT int getCreatorInfo(int hFile, char *creatorInfo)
{
    UFile *u = get(hFile);
    if (!u || !creatorInfo) return E_NONE;
    snprintf(creatorInfo, 100, "%s", u->creator);
    return OK;
}

#define INT_GETTER(fn, expr) EXPORT int fn(int hFile, int *out) \
    { UFile *u = get(hFile); if (!u || !out) return E_NONE; *out = (expr); return OK; }
INT_GETTER(getFileVersion, u->version)
INT_GETTER(getAppVersion, u->appversion)
INT_GETTER(getFileTypeCode, u->typecode)
INT_GETTER(getTotalPCs, u->pcs[0])
INT_GETTER(getOptimalPCs, u->pcs[1])
INT_GETTER(getValidationMethod, u->info[0])
INT_GETTER(getCalibrationMethod, u->info[1])
INT_GETTER(getModelCenter, u->info[2])
INT_GETTER(getInitialGuessInfo, u->info[3])
INT_GETTER(getModelSize, u->info[4])
INT_GETTER(getRotatedPCs, u->info[5])
INT_GETTER(getNumSampleSet, u->nsamplesets)
INT_GETTER(getNumVarSet, u->nvarsets)

EXPORT int getDimensions(int hFile, int matrixID, int *nPlanes, int *nCols, int *nRows)
{
    Mat *x = find(get(hFile), matrixID);
    if (nPlanes) *nPlanes = x ? x->planes : 0;
    if (nCols) *nCols = x ? x->cols : 0;
    if (nRows) *nRows = x ? x->rows : 0;
    return x ? OK : E_NONE;
}

/* Fills fMatrix->aData (rows*cols*planes floats, plane by plane, each row-major); a matrix without a buffer, or
 * marked 2000, gets one from malloc, which the caller frees (Marshal.FreeHGlobal). */
EXPORT int getMatrix(int hFile, int matrixID, TMatrix *fMatrix)
{
    Mat *x = find(get(hFile), matrixID);
    if (!x || !fMatrix) return E_NONE;
    size_t n = (size_t)x->rows * x->cols * x->planes;
    if (!fMatrix->aData || fMatrix->id == 2000) fMatrix->aData = malloc(sizeof(float) * (n ? n : 1));
    else if ((size_t)fMatrix->NumRows * fMatrix->NumColumns * fMatrix->NumPlanes < n) return E_NONE;
    memcpy(fMatrix->aData, x->data, sizeof(float) * n);
    fMatrix->NumRows = x->rows;
    fMatrix->NumColumns = x->cols;
    fMatrix->NumPlanes = x->planes;
    return OK;
}

static void copy_names(char **dst, char **src, int n)
{
    for (int i = 0; i < n; i++) snprintf(dst[i], 40, "%s", src[i]);
}

/* type 0: sample (row) names, 1: variable (column) names; sName holds one 40-char buffer per name. */
EXPORT int getNames(int hUDI, int matrixID, int type, char **sName)
{
    Mat *x = find(get(hUDI), matrixID);
    if (!x || !sName) return E_NONE;
    copy_names(sName, type == 0 ? x->rownames : x->colnames, type == 0 ? x->rows : x->cols);
    return OK;
}

/* The names of the raw data matrix (id 0, else the first one). */
static Mat *raw(int h) { UFile *u = get(h); Mat *x = find(u, 0); return x ? x : (u && u->nmats ? &u->mats[0] : NULL); }

EXPORT int getSamName(int hUDI, int nIndex, char *sSampleName)
{
    Mat *x = raw(hUDI);
    if (!x || !sSampleName || nIndex < 0 || nIndex >= x->rows) return E_NONE;
    snprintf(sSampleName, 50, "%s", x->rownames[nIndex]);
    return OK;
}

EXPORT int getVarName(int hUDI, int nIndex, char *sVarName)
{
    Mat *x = raw(hUDI);
    if (!x || !sVarName || nIndex < 0 || nIndex >= x->cols) return E_NONE;
    snprintf(sVarName, 50, "%s", x->colnames[nIndex]);
    return OK;
}

/* lType 15 marks a category variable (with nNumLevelEntries labels), 0 any other. */
EXPORT int getVarProps(int hFile, TVarProps *varProps, int width, int matrixID)
{
    Mat *x = find(get(hFile), matrixID);
    if (!x || !varProps) return E_NONE;
    for (int c = 0; c < x->cols; c++) {
        memset(&varProps[c], 0, sizeof(TVarProps));
        varProps[c].v[13] = x->levels[c] ? 15 : 0;      /* lType */
        varProps[c].v[12] = x->nlevels[c];              /* nNumLevelEntries */
    }
    return OK;
}

EXPORT int getSampleProps(int hFile, TSampleProps *sampleProps, int width, int matrixID)
{
    Mat *x = find(get(hFile), matrixID);
    if (!x || !sampleProps) return E_NONE;
    memset(sampleProps, 0, sizeof(TSampleProps) * x->rows);
    return OK;
}

EXPORT int getCatVarLevels(int hFile, int colIndex, int matrixID, char **sName)
{
    Mat *x = find(get(hFile), matrixID);
    if (!x || !sName || colIndex < 0 || colIndex >= x->cols || !x->levels[colIndex]) return E_NONE;
    copy_names(sName, x->levels[colIndex], x->nlevels[colIndex]);
    return OK;
}

/* No continuous (numeric level) descriptors are kept in this layout. */
EXPORT int getContVarLevels(int hFile, int colIndex, int matrixID, float *levelValues) { return E_NONE; }

static int copy_sets(int hFile, TSet *tSet, int sample, int first_only)
{
    UFile *u = get(hFile);
    if (!u || !tSet) return E_NONE;
    int n = sample ? u->nsamplesets : u->nvarsets;
    if (first_only && n > 1) n = 1;
    memcpy(tSet, sample ? u->samplesets : u->varsets, sizeof(TSet) * n);
    return OK;
}

EXPORT int getSampleSets(int hFile, TSet *tSet) { return copy_sets(hFile, tSet, 1, 0); }
EXPORT int getVarSets(int hFile, TSet *tSet) { return copy_sets(hFile, tSet, 0, 0); }
EXPORT int getSelSampleSet(int hFile, TSet *tSet) { return copy_sets(hFile, tSet, 1, 1); }
EXPORT int getSelXVarSet(int hFile, TSet *tSet) { return copy_sets(hFile, tSet, 0, 1); }

/* The y-variable set is the second variable set, when there is one. */
EXPORT int getSelYVarSet(int hFile, TSet *tSet)
{
    UFile *u = get(hFile);
    if (!u || !tSet) return E_NONE;
    if (u->nvarsets > 1) tSet[0] = u->varsets[1];
    return OK;
}

EXPORT int getEMSCInfo(int hFile, TEMSCData *emscData)
{
    if (!get(hFile) || !emscData) return E_NONE;
    memset(emscData, 0, sizeof *emscData);
    return OK;
}

EXPORT int getRecalcInfo(int hFile, TRecalcInfo *tRecalcInfo)
{
    if (!get(hFile) || !tRecalcInfo) return E_NONE;
    memset(tRecalcInfo, 0, sizeof *tRecalcInfo);
    return OK;
}

/* The pretreatment descriptions; no weights matrix is kept (output gets NULL). */
EXPORT int getMiscInfo(int hFile, TTransInfo **transInfo, TMatrix **output)
{
    UFile *u = get(hFile);
    if (!u || !transInfo || !output) return E_NONE;
    u->trans.nCount = u->npretreat;
    u->trans.Values = u->pretreat;
    *transInfo = &u->trans;
    *output = NULL;
    return OK;
}
