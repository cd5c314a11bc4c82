/* NetCDFUDI writing side, for ELROTIA.Plugins.Output.NetCDF (NetCDFExportWrapper, NetCDFWriter), over libnetcdf.
 *
 * exportmatrix writes one matrix to a new classic-format NetCDF file (an existing file is replaced):
 *   dimensions  samples = nRows, variables = nCols (and the name lengths when names are given)
 *   <matName>(samples, variables)                 NC_DOUBLE, values row-major; NaN is written as the default
 *                                                 fill value, which readers (and getmatrix) take as missing
 *   sample_names(samples, sample_name_length)     NC_CHAR, one name a row, when rowNames is not NULL
 *   variable_names(variables, variable_name_length) likewise for colNames
 *   global text attributes attNames[i] = attValues[i]; empty or NULL values are left out.
 * The file thus reads back through getmatinfo/getmatrix as the matrix and its two name lists.
 * Return codes: 0 = done, -1 = failed (getexporterror gives the message). */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <netcdf.h>

#define EXPORT __attribute__((visibility("default")))

static char errtext[512] = "";

static int export_fail(const char *what, int status)
{
    snprintf(errtext, sizeof errtext, "%s%s%s", what, status ? ": " : "", status ? nc_strerror(status) : "");
    return -1;
}

EXPORT int getexporterror(const char **error)
{
    if (error) *error = errtext;
    return 0;
}

static size_t longest(const char **names, int n)
{
    size_t len = 1;
    for (int i = 0; i < n; i++)
        if (names[i] && strlen(names[i]) > len) len = strlen(names[i]);
    return len;
}

/* A NUL-free block of n fixed-width, space-padded strings as NC_CHAR wants them. */
static char *pack(const char **names, int n, size_t width)
{
    char *text = malloc(n * width + 1);
    if (!text) return NULL;
    memset(text, ' ', n * width);
    for (int i = 0; i < n; i++)
        if (names[i]) memcpy(text + i * width, names[i], strlen(names[i]));
    return text;
}

static int def_names(int id, const char *var, const char *lendim, int dim, const char **names, int n,
                     size_t *width, int *varid)
{
    int dims[2], status;
    dims[0] = dim;
    *width = longest(names, n);
    if ((status = nc_def_dim(id, lendim, *width, &dims[1])) != NC_NOERR) return status;
    return nc_def_var(id, var, NC_CHAR, 2, dims, varid);
}

static int put_names(int id, int varid, const char **names, int n, size_t width)
{
    char *text = pack(names, n, width);
    if (!text) return NC_ENOMEM;
    int status = nc_put_var_text(id, varid, text);
    free(text);
    return status;
}

EXPORT int exportmatrix(const char *fileName, const char *matName, int nRows, int nCols, const double *values,
                        const char **rowNames, const char **colNames, int nAtts, const char **attNames,
                        const char **attValues)
{
    int id, status, dims[2], datavar, rowvar = -1, colvar = -1;
    size_t rowwidth = 0, colwidth = 0;
    char name[NC_MAX_NAME + 1];

    if (!fileName || !matName || !*matName || nRows <= 0 || nCols <= 0 || !values)
        return export_fail("There is no data to export", 0);
    /* '/' is the one character a NetCDF name may not hold. */
    snprintf(name, sizeof name, "%s", matName);
    for (char *c = name; *c; c++)
        if (*c == '/') *c = '_';

    if ((status = nc_create(fileName, NC_CLOBBER, &id)) != NC_NOERR)
        return export_fail("Cannot create the NetCDF file", status);
    if ((status = nc_def_dim(id, "samples", nRows, &dims[0])) != NC_NOERR ||
        (status = nc_def_dim(id, "variables", nCols, &dims[1])) != NC_NOERR ||
        (status = nc_def_var(id, name, NC_DOUBLE, 2, dims, &datavar)) != NC_NOERR ||
        (rowNames && (status = def_names(id, "sample_names", "sample_name_length", dims[0], rowNames, nRows,
                                         &rowwidth, &rowvar)) != NC_NOERR) ||
        (colNames && (status = def_names(id, "variable_names", "variable_name_length", dims[1], colNames, nCols,
                                         &colwidth, &colvar)) != NC_NOERR))
        goto failed;
    for (int i = 0; i < nAtts; i++)
        if (attNames && attNames[i] && attValues && attValues[i] && *attValues[i] &&
            (status = nc_put_att_text(id, NC_GLOBAL, attNames[i], strlen(attValues[i]), attValues[i])) != NC_NOERR)
            goto failed;
    if ((status = nc_enddef(id)) != NC_NOERR) goto failed;

    double *data = malloc((size_t)nRows * nCols * sizeof *data);
    if (!data) { status = NC_ENOMEM; goto failed; }
    for (size_t i = 0; i < (size_t)nRows * nCols; i++)
        data[i] = isnan(values[i]) ? NC_FILL_DOUBLE : values[i];
    status = nc_put_var_double(id, datavar, data);
    free(data);
    if (status != NC_NOERR) goto failed;
    if (rowvar >= 0 && (status = put_names(id, rowvar, rowNames, nRows, rowwidth)) != NC_NOERR) goto failed;
    if (colvar >= 0 && (status = put_names(id, colvar, colNames, nCols, colwidth)) != NC_NOERR) goto failed;
    if ((status = nc_close(id)) != NC_NOERR)
        return export_fail("Cannot write the NetCDF file", status);
    return 0;

failed:
    nc_close(id);
    remove(fileName);
    return export_fail("Cannot write the NetCDF file", status);
}
