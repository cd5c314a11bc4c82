/* NetCDFUDI reading side, for ELROTIA.Plugins.Input.NetCDF (NetCDFWrapper, NetCDF, frmNetCDF), over libnetcdf.
 *
 * getmatinfo opens a file and lists its variables as matrices (TMatInfo): a numeric variable with dimensions
 * (d0, d1, ...) is d0 rows by d1*d2*... columns (a scalar is 1x1); a text variable (NC_CHAR, last dimension the
 * string length, or NC_STRING) is iType 2 with one string per row. getmatrix then reads one of them by name from
 * that file: numbers as float32 row-major (the file's fill value becomes NaN), text as an array of trimmed
 * strings. Everything handed out stays valid until cleanmat, which also closes the file.
 * Return codes: 0 = done, -1 = failed (geterror gives the message). */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <netcdf.h>

#define EXPORT __attribute__((visibility("default")))

typedef struct { int nRows, nCols, iType; char *pszMatName; } TMatInfo;     /* NetCDFWrapper.cs */
typedef struct { int nRows, nCols; char *pszMatName; void *Values; } TMat;  /* TNumMat / TTextMat in ELROTIA.Plugins.Input.NetCDF */

static int ncid = -1;
static int nvars;
static TMatInfo *infos;
static TMat **mats;          /* one per variable, read on demand */
static char errtext[512] = "";

static int fail(const char *what, int status)
{
    snprintf(errtext, sizeof errtext, "%s%s%s", what, status ? ": " : "", status ? nc_strerror(status) : "");
    return -1;
}

EXPORT int cleanmat(void)
{
    for (int v = 0; v < nvars; v++) {
        if (mats && mats[v]) {
            if (infos[v].iType == 2)
                for (int i = 0; i < mats[v]->nRows; i++) free(((char **)mats[v]->Values)[i]);
            free(mats[v]->Values);
            free(mats[v]);
        }
        free(infos[v].pszMatName);
    }
    free(infos);
    free(mats);
    infos = NULL;
    mats = NULL;
    nvars = 0;
    if (ncid >= 0) nc_close(ncid);
    ncid = -1;
    return 0;
}

EXPORT int isvalidfile(const char *fileName, int *isValid)
{
    int id;
    int ok = fileName && nc_open(fileName, NC_NOWRITE, &id) == NC_NOERR;
    if (ok) nc_close(id);
    if (isValid) *isValid = ok;
    return 0;
}

EXPORT int geterror(const char **error)
{
    if (error) *error = errtext;
    return 0;
}

EXPORT int getmatinfo(const char *sFileName, int *matCount, TMatInfo **matInfo)
{
    int status;
    cleanmat();
    if (matCount) *matCount = 0;
    if (!sFileName || !matCount || !matInfo) return fail("No file given", 0);
    if ((status = nc_open(sFileName, NC_NOWRITE, &ncid)) != NC_NOERR) { ncid = -1; return fail("Cannot open the NetCDF file", status); }
    if ((status = nc_inq_nvars(ncid, &nvars)) != NC_NOERR) return fail("Cannot read the NetCDF file", status);
    infos = calloc(nvars ? nvars : 1, sizeof(TMatInfo));
    mats = calloc(nvars ? nvars : 1, sizeof(TMat *));
    for (int v = 0; v < nvars; v++) {
        char name[NC_MAX_NAME + 1];
        int ndims, dims[NC_MAX_VAR_DIMS];
        nc_type type;
        if ((status = nc_inq_var(ncid, v, name, &type, &ndims, dims, NULL)) != NC_NOERR) return fail("Cannot read a variable", status);
        size_t len[NC_MAX_VAR_DIMS];
        for (int d = 0; d < ndims; d++) nc_inq_dimlen(ncid, dims[d], &len[d]);
        TMatInfo *info = &infos[v];
        info->pszMatName = strdup(name);
        if (type == NC_CHAR || type == NC_STRING) {
            size_t rows = 1;
            int last = type == NC_CHAR ? ndims - 1 : ndims;   /* an NC_CHAR variable's last dimension is the string length */
            for (int d = 0; d < last; d++) rows *= len[d];
            info->iType = 2;
            info->nRows = (int)rows;
            info->nCols = type == NC_CHAR && ndims > 0 ? (int)len[ndims - 1] : 1;
        } else {
            size_t cols = 1;
            for (int d = 1; d < ndims; d++) cols *= len[d];
            info->iType = 1;
            info->nRows = ndims > 0 ? (int)len[0] : 1;
            info->nCols = (int)cols;
        }
    }
    *matCount = nvars;
    *matInfo = infos;
    return 0;
}

EXPORT int getmatrix(const char *sArrName, TMat **matArray)
{
    int v, status;
    if (ncid < 0) return fail("No NetCDF file is open", 0);
    if (!sArrName || !matArray || nc_inq_varid(ncid, sArrName, &v) != NC_NOERR) return fail("No such variable", 0);
    if (!mats[v]) {
        TMatInfo *info = &infos[v];
        size_t n = (size_t)info->nRows * info->nCols;
        TMat *m = calloc(1, sizeof(TMat));
        m->nRows = info->nRows;
        m->nCols = info->iType == 2 ? 1 : info->nCols;
        m->pszMatName = info->pszMatName;
        nc_type type;
        nc_inq_vartype(ncid, v, &type);
        if (type == NC_CHAR) {
            char *text = malloc(n + 1);
            char **rows = calloc(info->nRows ? info->nRows : 1, sizeof(char *));
            status = nc_get_var_text(ncid, v, text);
            for (int i = 0; i < info->nRows; i++) {
                int w = info->nCols;
                rows[i] = calloc(w + 1, 1);
                memcpy(rows[i], text + (size_t)i * w, w);
                for (int k = (int)strlen(rows[i]) - 1; k >= 0 && rows[i][k] == ' '; k--) rows[i][k] = 0;
            }
            free(text);
            m->Values = rows;
        } else if (type == NC_STRING) {
            char **strings = calloc(info->nRows ? info->nRows : 1, sizeof(char *));
            char **rows = calloc(info->nRows ? info->nRows : 1, sizeof(char *));
            status = nc_get_var_string(ncid, v, strings);
            for (int i = 0; i < info->nRows; i++) rows[i] = strdup(status == NC_NOERR && strings[i] ? strings[i] : "");
            if (status == NC_NOERR) nc_free_string(info->nRows, strings);
            free(strings);
            m->Values = rows;
        } else {
            float *values = malloc(sizeof(float) * (n ? n : 1)), fill;
            status = nc_get_var_float(ncid, v, values);
            if (nc_get_att_float(ncid, v, "_FillValue", &fill) != NC_NOERR)     /* no attribute: the type's default fill */
                fill = type == NC_BYTE ? NC_FILL_BYTE : type == NC_SHORT ? NC_FILL_SHORT : type == NC_INT ? NC_FILL_INT :
                       type == NC_UBYTE ? NC_FILL_UBYTE : type == NC_USHORT ? NC_FILL_USHORT : type == NC_UINT ? NC_FILL_UINT :
                       type == NC_INT64 ? NC_FILL_INT64 : type == NC_UINT64 ? NC_FILL_UINT64 : NC_FILL_FLOAT;
            for (size_t i = 0; i < n; i++)
                if (values[i] == fill) values[i] = NAN;
            m->Values = values;
        }
        mats[v] = m;
        if (status != NC_NOERR) return fail("Cannot read the variable", status);
    }
    *matArray = mats[v];
    return 0;
}
