/* JCampUDE: writes spectra as JCAMP-DX 5.01 text (IUPAC/JCAMP-DX: McDonald & Wilks 1988, Lampen et al. 1999),
 * called from JCampWrapper as [DllImport("JCampUDE.dll")].
 *
 * Use: openude() clears the writer; the set* calls fill the header fields; setxvarname is called once per X
 * column (its name is that column's abscissa value, e.g. a wavenumber), setyvarname once per Y column and
 * setsamname once per X row; export(file, X, Y) then writes one spectrum per X row. One row gives a single
 * block, several rows a LINK block holding one block per row. Each spectrum is written as
 * ##XYPOINTS=(XY..XY), one "x, y" pair a line, a missing value (NaN) as "?". Each row's Y values, when a Y
 * matrix is given, go into ##CONCENTRATIONS=(NCU) as "(name, value, )".
 * Every function returns 0 on success; export returns JCAMP_ERR_* on failure and then writes no file. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define JCAMP_ERR_NODATA   -1 /* no X matrix or no rows/columns */
#define JCAMP_ERR_XNAMES   -2 /* the X column names are fewer than the X columns, or one is not a number */
#define JCAMP_ERR_YROWS    -3 /* the Y matrix has another number of rows than X */
#define JCAMP_ERR_FILE     -4 /* the file cannot be written */
#define JCAMP_ERR_MEMORY   -5

#ifdef _WIN32
#define UDE_EXPORT __declspec(dllexport)
#else
#define UDE_EXPORT __attribute__((visibility("default")))
#endif

/* The TMatrix the C# side passes: float32 data, row-major, plane index fastest. */
typedef struct {
    int32_t id;
    int32_t NumRows;
    int32_t NumColumns;
    int32_t NumPlanes;
    float *aData;
} TMatrix;

typedef struct {
    char **items;
    int count, cap;
} StringList;

enum { F_ORIGIN, F_TITLE, F_OWNER, F_SAMPPROC, F_DATAPROC, F_DATATYPE, F_XUNITS, F_YUNITS, F_COUNT };
static char *fields[F_COUNT];
static StringList xnames, ynames, samnames;

static int set_field(int f, const char *value)
{
    char *copy = strdup(value ? value : "");
    if (!copy) return JCAMP_ERR_MEMORY;
    free(fields[f]);
    fields[f] = copy;
    return 0;
}

static int list_add(StringList *l, const char *value)
{
    if (l->count == l->cap) {
        int cap = l->cap ? 2 * l->cap : 64;
        char **items = realloc(l->items, cap * sizeof *items);
        if (!items) return JCAMP_ERR_MEMORY;
        l->items = items;
        l->cap = cap;
    }
    if (!(l->items[l->count] = strdup(value ? value : ""))) return JCAMP_ERR_MEMORY;
    l->count++;
    return 0;
}

static void list_clear(StringList *l)
{
    for (int i = 0; i < l->count; i++) free(l->items[i]);
    free(l->items);
    memset(l, 0, sizeof *l);
}

static const char *field(int f) { return fields[f] ? fields[f] : ""; }

static float element(const TMatrix *m, int row, int col)
{
    int planes = m->NumPlanes > 0 ? m->NumPlanes : 1;
    return m->aData[((size_t)row * m->NumColumns + col) * planes];
}

/* Data values are float32 (7 significant digits); the abscissa values come parsed from text. */
static void write_number(FILE *f, double v)
{
    if (isnan(v)) fputs("?", f);
    else fprintf(f, "%.7g", v);
}

static void write_abscissa(FILE *f, double v)
{
    fprintf(f, "%.10g", v);
}

/* One spectrum block: the X row "row" against the abscissa values xs. */
static void write_block(FILE *f, const TMatrix *x, const TMatrix *y, const double *xs, int row, int block_id)
{
    int n = x->NumColumns;
    double miny = NAN, maxy = NAN;
    for (int c = 0; c < n; c++) {
        double v = element(x, row, c);
        if (isnan(v)) continue;
        if (isnan(miny) || v < miny) miny = v;
        if (isnan(maxy) || v > maxy) maxy = v;
    }
    const char *name = row < samnames.count && samnames.items[row][0] ? samnames.items[row] : NULL;
    if (name) fprintf(f, "##TITLE= %s\n", name);
    else fprintf(f, "##TITLE= Sample %d\n", row + 1);
    fputs("##JCAMP-DX= 5.01\n", f);
    fprintf(f, "##DATA TYPE= %s\n", field(F_DATATYPE));
    if (block_id > 0) fprintf(f, "##BLOCK_ID= %d\n", block_id);
    fprintf(f, "##ORIGIN= %s\n", field(F_ORIGIN));
    fprintf(f, "##OWNER= %s\n", field(F_OWNER));
    if (*field(F_SAMPPROC)) fprintf(f, "##SAMPLING PROCEDURE= %s\n", field(F_SAMPPROC));
    if (*field(F_DATAPROC)) fprintf(f, "##DATA PROCESSING= %s\n", field(F_DATAPROC));
    if (y && y->aData && y->NumColumns > 0) {
        fputs("##CONCENTRATIONS= (NCU)\n", f);
        for (int c = 0; c < y->NumColumns; c++) {
            if (c < ynames.count && ynames.items[c][0]) fprintf(f, "(%s, ", ynames.items[c]);
            else fprintf(f, "(Y%d, ", c + 1);
            write_number(f, element(y, row, c));
            fputs(", )\n", f);
        }
    }
    fprintf(f, "##XUNITS= %s\n", field(F_XUNITS));
    fprintf(f, "##YUNITS= %s\n", field(F_YUNITS));
    fputs("##XFACTOR= 1\n##YFACTOR= 1\n", f);
    fputs("##FIRSTX= ", f); write_abscissa(f, xs[0]); fputs("\n", f);
    fputs("##LASTX= ", f); write_abscissa(f, xs[n - 1]); fputs("\n", f);
    fputs("##FIRSTY= ", f); write_number(f, element(x, row, 0)); fputs("\n", f);
    fputs("##MINY= ", f); write_number(f, miny); fputs("\n", f);
    fputs("##MAXY= ", f); write_number(f, maxy); fputs("\n", f);
    fprintf(f, "##NPOINTS= %d\n", n);
    fputs("##XYPOINTS= (XY..XY)\n", f);
    for (int c = 0; c < n; c++) {
        write_abscissa(f, xs[c]);
        fputs(", ", f);
        write_number(f, element(x, row, c));
        fputs("\n", f);
    }
    fputs("##END=\n", f);
}

UDE_EXPORT int openude(void)
{
    for (int i = 0; i < F_COUNT; i++) { free(fields[i]); fields[i] = NULL; }
    list_clear(&xnames);
    list_clear(&ynames);
    list_clear(&samnames);
    return 0;
}

UDE_EXPORT int closeude(void) { return openude(); }

UDE_EXPORT int setorigin(const char *v) { return set_field(F_ORIGIN, v); }
UDE_EXPORT int settitle(const char *v) { return set_field(F_TITLE, v); }
UDE_EXPORT int setowner(const char *v) { return set_field(F_OWNER, v); }
UDE_EXPORT int setsampproc(const char *v) { return set_field(F_SAMPPROC, v); }
UDE_EXPORT int setdataprocess(const char *v) { return set_field(F_DATAPROC, v); }
UDE_EXPORT int setdatatype(const char *v) { return set_field(F_DATATYPE, v); }
UDE_EXPORT int setxunits(const char *v) { return set_field(F_XUNITS, v); }
UDE_EXPORT int setyunits(const char *v) { return set_field(F_YUNITS, v); }
UDE_EXPORT int setxvarname(const char *v) { return list_add(&xnames, v); }
UDE_EXPORT int setyvarname(const char *v) { return list_add(&ynames, v); }
UDE_EXPORT int setsamname(const char *v) { return list_add(&samnames, v); }

UDE_EXPORT int export(const char *filename, const TMatrix *x, const TMatrix *y)
{
    if (!x || !x->aData || x->NumRows <= 0 || x->NumColumns <= 0) return JCAMP_ERR_NODATA;
    if (xnames.count < x->NumColumns) return JCAMP_ERR_XNAMES;
    if (y && y->aData && y->NumColumns > 0 && y->NumRows != x->NumRows) return JCAMP_ERR_YROWS;
    if (y && (!y->aData || y->NumColumns <= 0)) y = NULL;

    double *xs = malloc(x->NumColumns * sizeof *xs);
    if (!xs) return JCAMP_ERR_MEMORY;
    for (int c = 0; c < x->NumColumns; c++) {
        char *end;
        xs[c] = strtod(xnames.items[c], &end);
        if (end == xnames.items[c]) { free(xs); return JCAMP_ERR_XNAMES; }
    }
    FILE *f = fopen(filename, "w");
    if (!f) { free(xs); return JCAMP_ERR_FILE; }
    if (x->NumRows == 1)
        write_block(f, x, y, xs, 0, 0);
    else {
        fprintf(f, "##TITLE= %s\n", *field(F_TITLE) ? field(F_TITLE) : "Exported spectra");
        fputs("##JCAMP-DX= 5.01\n##DATA TYPE= LINK\n", f);
        fprintf(f, "##BLOCKS= %d\n", x->NumRows);
        fprintf(f, "##ORIGIN= %s\n", field(F_ORIGIN));
        fprintf(f, "##OWNER= %s\n", field(F_OWNER));
        for (int r = 0; r < x->NumRows; r++) write_block(f, x, y, xs, r, r + 1);
        fputs("##END=\n", f);
    }
    free(xs);
    return fclose(f) == 0 ? 0 : JCAMP_ERR_FILE;
}
