// Spectral transforms that work in place on a samples x variables matrix (one row = one
// spectrum): cow, derivnorrisgapsegment, derivsgolay, detrend, gaussianfilter.
// Each returns 0 on success and -1 on bad arguments, leaving the data unchanged.
#include "tmatrix.h"

#include <algorithm>

using namespace cn;

namespace {

void store(TMatrix* m, const Mat& x) {
    for (int i = 0; i < rows(m); ++i)
        for (int j = 0; j < cols(m); ++j) at(m, i, j) = (float)x(i, j);
}

double binomial(int n, int k) {
    double r = 1;
    for (int i = 1; i <= k; ++i) r = r * (n - k + i) / i;
    return r;
}

// Least-squares polynomial (order p) through the points (t_k, y_k), t_k = first + k: returns the
// weights w such that sum_k w_k y_k is the d-th derivative of the fitted polynomial at t = 0.
Vec poly_derivative_weights(int first, int npoints, int p, int d) {
    Mat A(npoints, p + 1);
    for (int k = 0; k < npoints; ++k) {
        double t = first + k, v = 1;
        for (int q = 0; q <= p; ++q) { A(k, q) = v; v *= t; }
    }
    Mat pinv = A.completeOrthogonalDecomposition().pseudoInverse();  // (p+1) x npoints
    double fact = 1;
    for (int q = 2; q <= d; ++q) fact *= q;
    return pinv.row(d).transpose() * fact;
}

// Linear interpolation of x at fractional position pos.
double interp(const Vec& x, double pos) {
    int a = (int)std::floor(pos);
    if (a >= x.size() - 1) return x[x.size() - 1];
    double f = pos - a;
    return x[a] * (1 - f) + x[a + 1] * f;
}

double correlation(const Vec& a, const Vec& b) {
    double ma = a.mean(), mb = b.mean();
    double sab = 0, saa = 0, sbb = 0;
    for (Eigen::Index i = 0; i < a.size(); ++i) {
        sab += (a[i] - ma) * (b[i] - mb);
        saa += (a[i] - ma) * (a[i] - ma);
        sbb += (b[i] - mb) * (b[i] - mb);
    }
    if (saa <= 0 || sbb <= 0) return 0;
    return sab / std::sqrt(saa * sbb);
}

// Sample interval [a, b] resampled to len + 1 equally spaced points.
Vec resample(const Vec& x, int a, int b, int len) {
    Vec out(len + 1);
    for (int j = 0; j <= len; ++j) out[j] = interp(x, a + (double)j * (b - a) / len);
    return out;
}

}  // namespace

// Savitzky-Golay derivative: each point is replaced by the derivative of order derivativeOrder
// of a polynomial of order polynomialOrder fitted to numLeftPoints points before it, the point
// and numRightPoints points after it (per variable step). Near the ends the window is moved
// inside the data and the same polynomial is evaluated at the point. Order 0 smooths.
CN_EXPORT int derivsgolay(TMatrix* data, uint32_t derivativeOrder, uint32_t numLeftPoints,
                          uint32_t numRightPoints, uint32_t polynomialOrder) {
    if (empty(data)) return -1;
    const int n = cols(data), w = (int)(numLeftPoints + numRightPoints + 1);
    const int p = (int)polynomialOrder, d = (int)derivativeOrder, nl = (int)numLeftPoints;
    if (numLeftPoints > 100000 || numRightPoints > 100000 || w > n || p >= w || d > p) return -1;
    Mat x = read(data);
    Mat y(x.rows(), n);
    std::vector<Vec> weights(w);  // by the point's place in the window
    for (int i = 0; i < n; ++i) {
        int start = std::min(std::max(i - nl, 0), n - w);
        int place = i - start;
        if (weights[place].size() == 0) weights[place] = poly_derivative_weights(-place, w, p, d);
        y.col(i) = x.middleCols(start, w) * weights[place];
    }
    store(data, y);
    return 0;
}

// Gap-segment (Norris) derivative of order 1-4: derivativeOrder + 1 segments of segmentSize
// points, gapSize points apart, centred on each point; the derivative is the finite difference
// of the segment means (binomial coefficients) divided by (segmentSize + gapSize)^order, i.e.
// per variable step. The layout must be centred, so the gap is odd for orders 1 and 3 and the
// segment odd for orders 2 and 4. Points whose layout would leave the data are set to 0.
// With segmentSize 1 this is the Norris gap derivative.
CN_EXPORT int derivnorrisgapsegment(TMatrix* data, uint32_t derivativeOrder, uint32_t gapSize,
                                    uint32_t segmentSize) {
    if (empty(data) || derivativeOrder < 1 || derivativeOrder > 4 || segmentSize < 1) return -1;
    const int n = cols(data), order = (int)derivativeOrder;
    const long g = gapSize, s = segmentSize;
    const long span = (order + 1) * s + order * g;
    if (span % 2 == 0 || span > n) return -1;
    const double h = (double)(s + g);
    Mat x = read(data);
    Mat y = Mat::Zero(x.rows(), n);
    for (int i = 0; i < n; ++i) {
        long first = i - (span - 1) / 2;
        if (first < 0 || first + span > n) continue;
        for (int k = 0; k <= order; ++k) {
            double c = binomial(order, k) * (((order - k) % 2) ? -1.0 : 1.0) / std::pow(h, order);
            y.col(i) += c * x.middleCols(first + k * (s + g), s).rowwise().mean();
        }
    }
    store(data, y);
    return 0;
}

// Removes from each spectrum the least-squares polynomial (order 1-4) in the variable index.
// Missing values are left out of the fit and stay missing.
CN_EXPORT int detrend(TMatrix* data, int32_t polynomialOrder) {
    if (empty(data) || polynomialOrder < 0 || polynomialOrder >= cols(data)) return -1;
    const int n = cols(data), p = polynomialOrder;
    Mat x = read(data);
    Mat basis(n, p + 1);
    for (int j = 0; j < n; ++j) {
        double t = n > 1 ? 2.0 * j / (n - 1) - 1.0 : 0.0, v = 1;  // scaled to [-1, 1]
        for (int q = 0; q <= p; ++q) { basis(j, q) = v; v *= t; }
    }
    for (int i = 0; i < x.rows(); ++i) {
        std::vector<int> used;
        for (int j = 0; j < n; ++j)
            if (!std::isnan(x(i, j))) used.push_back(j);
        if ((int)used.size() <= p) continue;
        Mat A(used.size(), p + 1);
        Vec b(used.size());
        for (size_t k = 0; k < used.size(); ++k) { A.row(k) = basis.row(used[k]); b[k] = x(i, used[k]); }
        Vec coef = A.colPivHouseholderQr().solve(b);
        x.row(i) -= (basis * coef).transpose();
    }
    store(data, x);
    return 0;
}

// Gaussian smoothing over a window of segmentSize (odd, >= 3) points: weights
// exp(-k^2 / (2 sigma^2)) with sigma = half window / 2, so the window spans +-2 sigma. At the
// ends the window is cut and the weights renormalised.
CN_EXPORT int gaussianfilter(TMatrix* data, int32_t segmentSize) {
    if (empty(data) || segmentSize < 3 || segmentSize % 2 == 0) return -1;
    const int n = cols(data), half = (segmentSize - 1) / 2;
    const double sigma = half / 2.0;
    Mat x = read(data);
    Mat y(x.rows(), n);
    for (int j = 0; j < n; ++j) {
        Vec sum = Vec::Zero(x.rows());
        double wsum = 0;
        for (int k = -half; k <= half; ++k) {
            if (j + k < 0 || j + k >= n) continue;
            double w = std::exp(-(double)k * k / (2 * sigma * sigma));
            sum += w * x.col(j + k);
            wsum += w;
        }
        y.col(j) = sum / wsum;
    }
    store(data, y);
    return 0;
}

// Correlation optimised warping (Nielsen, Carstensen & Smedsgaard 1998): each spectrum is cut
// into segments of `segment` variables (the last takes the remainder) matching those of the
// reference row refIndex (1-based); every segment may stretch or shrink by up to `slack`
// points, and dynamic programming picks the boundaries that maximise the summed correlation
// between the linearly resampled segments and the reference segments. The warped spectrum
// replaces the row (same length). Ties keep the unwarped boundaries.
CN_EXPORT int cow(TMatrix* data, uint32_t refIndex, uint32_t segment, uint32_t slack) {
    if (empty(data) || refIndex < 1 || (int)refIndex > rows(data) || segment < 1) return -1;
    const int n = cols(data);
    if (n < 3 || (int)segment >= n) return -1;
    const int nseg = std::max(1, (n - 1) / (int)segment);
    const int sl = (int)std::min<uint32_t>(slack, (uint32_t)n);
    std::vector<int> bound(nseg + 1);
    for (int k = 0; k < nseg; ++k) bound[k] = k * segment;
    bound[nseg] = n - 1;
    Mat x = read(data);
    const Vec ref = x.row(refIndex - 1).transpose();
    const double ninf = -std::numeric_limits<double>::infinity();
    for (int r = 0; r < x.rows(); ++r) {
        const Vec sample = x.row(r).transpose();
        Mat F = Mat::Constant(nseg + 1, n, ninf);
        Eigen::MatrixXi from = Eigen::MatrixXi::Constant(nseg + 1, n, -1);
        F(0, 0) = 0;
        for (int k = 1; k <= nseg; ++k) {
            const int len = bound[k] - bound[k - 1];
            const Vec refseg = ref.segment(bound[k - 1], len + 1);
            for (int prev = 0; prev < n; ++prev) {
                if (F(k - 1, prev) == ninf) continue;
                for (int t = 0; t <= 2 * sl; ++t) {
                    const int u = (t % 2 ? 1 : -1) * ((t + 1) / 2);  // 0, +1, -1, +2, -2, ...
                    const int next = prev + len + u;
                    if (next <= prev || next >= n || (k == nseg && next != n - 1)) continue;
                    double v = F(k - 1, prev) + correlation(refseg, resample(sample, prev, next, len));
                    if (v > F(k, next)) { F(k, next) = v; from(k, next) = prev; }
                }
            }
        }
        if (F(nseg, n - 1) == ninf) continue;  // no admissible warping: row kept
        std::vector<int> pos(nseg + 1);
        pos[nseg] = n - 1;
        for (int k = nseg; k > 0; --k) pos[k - 1] = from(k, pos[k]);
        for (int k = 1; k <= nseg; ++k) {
            const int len = bound[k] - bound[k - 1];
            x.row(r).segment(bound[k - 1], len + 1) = resample(sample, pos[k - 1], pos[k], len).transpose();
        }
    }
    store(data, x);
    return 0;
}
