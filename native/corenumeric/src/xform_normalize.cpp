// Row-wise normalizations of the Normalize transform (NormalizeWrapper), in place: each sample (row) of each
// plane is divided by one number computed from its own values, missing values (NaN) skipped and
// left missing. A row whose divisor is 0 or missing becomes missing.
#include "tmatrix.h"

#include <algorithm>

namespace {
enum Kind { Mean, Max, Range, Area, Peak, Unit };

double divisor(const std::vector<double>& v, Kind kind) {
    if (v.empty()) return cn::NaN;
    double s = 0;
    switch (kind) {
    case Mean: return cn::mean_of(v);
    case Max: return *std::max_element(v.begin(), v.end());
    case Range: return *std::max_element(v.begin(), v.end()) - *std::min_element(v.begin(), v.end());
    case Area: for (double x : v) s += std::fabs(x); return s;                // sum of |x|
    case Unit: for (double x : v) s += x * x; return std::sqrt(s);           // Euclidean length
    default: return cn::NaN;
    }
}

int normalize(TMatrix* data, Kind kind, long peak = -1) {
    if (cn::empty(data)) return -1;
    if (kind == Peak && (peak < 0 || peak >= cn::cols(data))) return -1;
    for (int k = 0; k < cn::planes(data); ++k)
        for (int i = 0; i < cn::rows(data); ++i) {
            double d;
            if (kind == Peak) {
                d = cn::get(data, i, (int)peak, k);
            } else {
                std::vector<double> v;
                for (int j = 0; j < cn::cols(data); ++j)
                    if (!std::isnan(cn::get(data, i, j, k))) v.push_back(cn::get(data, i, j, k));
                d = divisor(v, kind);
            }
            const bool ok = std::isfinite(d) && d != 0;
            for (int j = 0; j < cn::cols(data); ++j)
                cn::at(data, i, j, k) = ok ? (float)(cn::get(data, i, j, k) / d) : (float)cn::NaN;
        }
    return 0;
}
}

CN_EXPORT int normalizemean(TMatrix* data) { return normalize(data, Mean); }
CN_EXPORT int normalizemax(TMatrix* data) { return normalize(data, Max); }
CN_EXPORT int normalizerange(TMatrix* data) { return normalize(data, Range); }
CN_EXPORT int normalizearea(TMatrix* data) { return normalize(data, Area); }
// peak: 0-based column whose value each row is divided by.
CN_EXPORT int normalizepeak(TMatrix* data, int64_t peak) { return normalize(data, Peak, (long)peak); }
CN_EXPORT int normalizeunit(TMatrix* data) { return normalize(data, Unit); }
