// univariatestat: descriptive statistics per column (UnivariateStatisticsWrapper and the
// MatrixViewer.Plots, ResultViewer, ResultViewer.Statistics and ResultViewer.Stat plots) plus the variable correlation matrix.
#include "tmatrix.h"

#include <algorithm>

namespace {

cn::OwnedStore g_corrStore;  // id-2000 correlation output, kept until the next call

// Linear interpolation between order statistics (position q * (n - 1)).
double quantile(const std::vector<double>& sorted, double q) {
    if (sorted.empty()) return cn::NaN;
    const double pos = q * (sorted.size() - 1);
    const size_t lo = (size_t)std::floor(pos);
    const size_t hi = std::min(lo + 1, sorted.size() - 1);
    return sorted[lo] + (pos - lo) * (sorted[hi] - sorted[lo]);
}

// The 13 rows, in the order the callers label them.
void column_stats(const cn::Vec& col, double* s) {
    std::vector<double> v = cn::finite_values(col);
    const double n = v.size();
    s[0] = col.size() - n;  // # of Missing
    for (int r = 1; r < 13; ++r) s[r] = cn::NaN;
    if (v.empty()) return;
    std::sort(v.begin(), v.end());
    const double mean = cn::mean_of(v);
    double sq = 0, m2 = 0, m3 = 0, m4 = 0;
    for (double x : v) {
        const double d = x - mean;
        sq += x * x;
        m2 += d * d;
        m3 += d * d * d;
        m4 += d * d * d * d;
    }
    s[1] = mean;
    s[2] = v.back();
    s[3] = v.front();
    s[4] = v.back() - v.front();
    const double var = n > 1 ? m2 / (n - 1) : cn::NaN;
    s[5] = std::sqrt(var);
    s[6] = var;
    s[7] = std::sqrt(sq / n);  // RMS
    // Sample skewness and excess kurtosis with the small-sample adjustment
    // (n / ((n-1)(n-2)) * sum z^3 and n(n+1)/((n-1)(n-2)(n-3)) * sum z^4 - 3(n-1)^2/((n-2)(n-3))).
    if (n > 2 && var > 0) s[8] = n / ((n - 1) * (n - 2)) * m3 / std::pow(var, 1.5);
    if (n > 3 && var > 0)
        s[9] = n * (n + 1) / ((n - 1) * (n - 2) * (n - 3)) * m4 / (var * var) -
               3 * (n - 1) * (n - 1) / ((n - 2) * (n - 3));
    s[10] = quantile(v, 0.5);
    s[11] = quantile(v, 0.25);
    s[12] = quantile(v, 0.75);
}

// Pearson correlation over the rows where both columns are present.
double correlation(const cn::Vec& a, const cn::Vec& b) {
    double sa = 0, sb = 0, n = 0;
    for (Eigen::Index i = 0; i < a.size(); ++i)
        if (!std::isnan(a[i]) && !std::isnan(b[i])) { sa += a[i]; sb += b[i]; ++n; }
    if (n < 2) return cn::NaN;
    const double ma = sa / n, mb = sb / n;
    double sab = 0, saa = 0, sbb = 0;
    for (Eigen::Index i = 0; i < a.size(); ++i)
        if (!std::isnan(a[i]) && !std::isnan(b[i])) {
            sab += (a[i] - ma) * (b[i] - mb);
            saa += (a[i] - ma) * (a[i] - ma);
            sbb += (b[i] - mb) * (b[i] - mb);
        }
    return (saa > 0 && sbb > 0) ? sab / std::sqrt(saa * sbb) : cn::NaN;
}

}  // namespace

// X: samples x variables. UStat: 13 x variables, rows "# of Missing", Mean, Max, Min, Range,
// Std Deviation, Variance, RMS, Skewness, Kurtosis, Median, Q1, Q3 (missing values skipped;
// NaN where a statistic is undefined). With calcCorr, tCorr (variables x variables, pre-sized or
// id 2000) receives the correlations. Returns 0, or -1 without X or UStat.
CN_EXPORT int univariatestat(TMatrix* X, TMatrix* UStat, int32_t calcCorr, TMatrix* tCorr) {
    if (cn::empty(X) || cn::empty(UStat)) return -1;
    const cn::Mat x = cn::read(X);
    const int p = (int)x.cols();
    cn::Mat stats(13, p);
    double s[13];
    for (int j = 0; j < p; ++j) {
        column_stats(x.col(j), s);
        for (int r = 0; r < 13; ++r) stats(r, j) = s[r];
    }
    cn::write(UStat, stats);

    if (calcCorr && tCorr) {
        g_corrStore.release();
        cn::Mat c(p, p);
        for (int a = 0; a < p; ++a) {
            c(a, a) = correlation(x.col(a), x.col(a));
            for (int b = a + 1; b < p; ++b) c(a, b) = c(b, a) = correlation(x.col(a), x.col(b));
        }
        cn::write(tCorr, c, &g_corrStore);
    }
    return 0;
}
