// movingavg (MovingAverageWrapper), reduceaverage (ReduceAverageWrapper) and
// generateIntSqu (InSWrapper). Missing values (NaN) are left out of every average.
#include "tmatrix.h"

#include <algorithm>

namespace {
// Mean of the finite values among x[from..to] of row i, plane k, along columns.
double row_mean(const TMatrix* m, int i, int from, int to, int k) {
    double s = 0;
    int n = 0;
    for (int j = from; j <= to; ++j) {
        const double x = cn::get(m, i, j, k);
        if (!std::isnan(x)) { s += x; ++n; }
    }
    return n ? s / n : cn::NaN;
}
}

// In place, along each row: each value becomes the mean of the segmentSize points centred on it
// (for an even size one more point on the right). Near the ends the window is cut to the points
// that exist. A missing value stays missing.
CN_EXPORT int movingavg(TMatrix* data, int32_t segmentSize) {
    if (cn::empty(data) || segmentSize < 1) return -1;
    const int c = cn::cols(data), left = (segmentSize - 1) / 2, right = segmentSize / 2;
    std::vector<double> out(c);
    for (int k = 0; k < cn::planes(data); ++k)
        for (int i = 0; i < cn::rows(data); ++i) {
            for (int j = 0; j < c; ++j)
                out[j] = std::isnan(cn::get(data, i, j, k)) ? cn::NaN
                         : row_mean(data, i, std::max(0, j - left), std::min(c - 1, j + right), k);
            for (int j = 0; j < c; ++j) cn::at(data, i, j, k) = (float)out[j];
        }
    return 0;
}

// direction 0: every `factor` adjacent columns are averaged into one column; direction 1: the
// same for rows. A trailing group with fewer members is averaged over what it has. reduceddata
// is pre-sized to rows x ceil(cols / factor) (or ceil(rows / factor) x cols).
CN_EXPORT int reduceaverage(TMatrix* data, TMatrix* reduceddata, uint32_t reductionfactor, uint32_t direction) {
    if (cn::empty(data) || reductionfactor < 1 || direction > 1) return -1;
    const int f = (int)reductionfactor, r = cn::rows(data), c = cn::cols(data);
    const cn::Mat X = cn::read(data);
    const int nr = direction == 1 ? (r - 1) / f + 1 : r, nc = direction == 0 ? (c - 1) / f + 1 : c;
    cn::Mat Z(nr, nc);
    for (int i = 0; i < nr; ++i)
        for (int j = 0; j < nc; ++j) {
            const int i0 = direction == 1 ? i * f : i, i1 = direction == 1 ? std::min(r, i0 + f) : i + 1;
            const int j0 = direction == 0 ? j * f : j, j1 = direction == 0 ? std::min(c, j0 + f) : j + 1;
            std::vector<double> v;
            for (int a = i0; a < i1; ++a)
                for (int b = j0; b < j1; ++b)
                    if (!std::isnan(X(a, b))) v.push_back(X(a, b));
            Z(i, j) = cn::mean_of(v);
        }
    if (cn::empty(reduceddata) || cn::rows(reduceddata) != nr || cn::cols(reduceddata) != nc) return -1;
    cn::write(reduceddata, Z);
    return 0;
}

// dataMatrix: n x m; pTerms: k x 2 zero-based column pairs (a, b); outputMatrix: n x (m + k),
// receiving the m data columns followed by one column x_a * x_b per term (a == b: the square).
// rescale: the factors are first mapped to -1..+1 over their min..max (a constant column gives
// 0), as coded levels are in designed experiments; the copied data columns stay as they are.
CN_EXPORT int generateIntSqu(TMatrix* dataMatrix, TMatrix* pTerms, TMatrix* outputMatrix, int32_t rescale) {
    if (cn::empty(dataMatrix) || cn::empty(outputMatrix)) return -1;
    const cn::Mat X = cn::read(dataMatrix);
    const cn::Mat T = cn::empty(pTerms) ? cn::Mat(0, 2) : cn::read(pTerms);
    const int n = (int)X.rows(), m = (int)X.cols(), k = (int)T.rows();
    if (T.cols() < 2 || cn::rows(outputMatrix) != n || cn::cols(outputMatrix) < m + k) return -1;
    cn::Mat F = X;
    if (rescale)
        for (int j = 0; j < m; ++j) {
            const std::vector<double> v = cn::finite_values(X.col(j));
            if (v.empty()) continue;
            const double lo = *std::min_element(v.begin(), v.end()), hi = *std::max_element(v.begin(), v.end());
            for (int i = 0; i < n; ++i) F(i, j) = hi > lo ? (2 * X(i, j) - hi - lo) / (hi - lo) : 0.0;
        }
    cn::Mat Z(n, m + k);
    Z.leftCols(m) = X;
    for (int t = 0; t < k; ++t) {
        const int a = (int)T(t, 0), b = (int)T(t, 1);
        if (a < 0 || b < 0 || a >= m || b >= m) return -1;
        Z.col(m + t) = F.col(a).cwiseProduct(F.col(b));
    }
    cn::write(outputMatrix, Z);
    return 0;
}
