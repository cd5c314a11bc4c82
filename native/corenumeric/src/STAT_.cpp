// STAT_*: distributions and hypothesis tests for UnivariateTests and the MatrixViewer.Plots/ResultViewer.Stat plots.
// Critical values are upper-tail: STAT_TDist(15, 0.025) = 2.131. The test functions return the
// statistic (or 0 for the int ones) and -1 when the test cannot be computed; p-values are
// probabilities, not statistics.
#include "tmatrix.h"

#include <algorithm>
#include <boost/math/distributions/chi_squared.hpp>
#include <boost/math/distributions/fisher_f.hpp>
#include <boost/math/distributions/normal.hpp>
#include <boost/math/distributions/students_t.hpp>
#include <numeric>

namespace bm = boost::math;

namespace {

// Every value present in the matrix (the tests take one column per sample).
std::vector<double> sample_of(const TMatrix* m) {
    std::vector<double> v;
    if (cn::empty(m)) return v;
    for (long i = 0; i < cn::count(m); ++i)
        if (!std::isnan(m->aData[i])) v.push_back(m->aData[i]);
    return v;
}

double upper_t(double df, double p) { return bm::quantile(bm::complement(bm::students_t(df), p)); }
double tail_t(double df, double t) { return bm::cdf(bm::complement(bm::students_t(df), std::fabs(t))); }
double upper_chi2(double df, double p) { return bm::quantile(bm::complement(bm::chi_squared(df), p)); }
double upper_f(double d1, double d2, double p) { return bm::quantile(bm::complement(bm::fisher_f(d1, d2), p)); }
double tail_f(double d1, double d2, double f) { return bm::cdf(bm::complement(bm::fisher_f(d1, d2), f)); }
double norm_cdf(double z) { return bm::cdf(bm::normal(0, 1), z); }

void set(double* p, double v) { if (p) *p = v; }

// Lilliefors p-value of the KS statistic D for a normal with estimated mean and variance:
// Dallal & Wilkinson (1986) approximation, with Stephens' modified statistic above p = 0.1.
double lilliefors_p(double D, double n) {
    double Kd = D, nd = n;
    if (n > 100) { Kd = D * std::pow(n / 100.0, 0.49); nd = 100; }
    double p = std::exp(-7.01256 * Kd * Kd * (nd + 2.78019) + 2.99587 * Kd * std::sqrt(nd + 2.78019) - 0.122119 +
                        0.974598 / std::sqrt(nd) + 1.67997 / nd);
    if (p > 0.1) {
        const double k = (std::sqrt(n) - 0.01 + 0.85 / std::sqrt(n)) * D;
        if (k <= 0.302) p = 1;
        else if (k <= 0.5) p = 2.76773 - 19.828315 * k + 80.709644 * k * k - 138.55152 * std::pow(k, 3) + 81.218052 * std::pow(k, 4);
        else if (k <= 0.9) p = -4.901232 + 40.662806 * k - 97.490286 * k * k + 94.029866 * std::pow(k, 3) - 32.355711 * std::pow(k, 4);
        else if (k <= 1.31) p = 6.198765 - 19.558097 * k + 23.186922 * k * k - 12.234627 * std::pow(k, 3) + 2.423045 * std::pow(k, 4);
        else p = 0;
    }
    return std::min(1.0, std::max(0.0, p));
}

}  // namespace

// Normal density at val for mean a and variance b (FlexHistogramPlot passes the variance).
CN_EXPORT double STAT_NormPDF(double val, double a, double b) {
    if (!(b > 0)) return cn::NaN;
    const double d = val - a;
    return std::exp(-d * d / (2 * b)) / std::sqrt(2 * M_PI * b);
}

// Standard normal cumulative distribution.
CN_EXPORT double STAT_NormCDF(double val) {
    if (std::isnan(val)) return cn::NaN;
    return norm_cdf(val);
}

// t with upper-tail probability alpha for df degrees of freedom.
CN_EXPORT double STAT_TDist(int32_t df, double alpha) {
    try { return upper_t(df, alpha); } catch (...) { return cn::NaN; }
}

// Chi-square with upper-tail probability alpha for df degrees of freedom.
CN_EXPORT double STAT_Chisquare(int32_t df, float alpha) {
    try { return upper_chi2(df, alpha); } catch (...) { return cn::NaN; }
}

// Two-sided F test for equal variances: F = larger variance / smaller variance, tableF the
// upper alpha/2 point of F(df larger, df smaller), pval = 2 P(F > observed) (at most 1).
CN_EXPORT float STAT_FTest(TMatrix* X, TMatrix* Y, float alpha, double* tableF, double* pval) {
    try {
        const std::vector<double> x = sample_of(X), y = sample_of(Y);
        if (x.size() < 2 || y.size() < 2) return -1;
        double v1 = cn::var_of(x), v2 = cn::var_of(y), d1 = x.size() - 1.0, d2 = y.size() - 1.0;
        if (v1 < v2) { std::swap(v1, v2); std::swap(d1, d2); }
        if (!(v2 > 0)) return -1;
        const double F = v1 / v2;
        set(tableF, upper_f(d1, d2, alpha / 2.0));
        set(pval, std::min(1.0, 2 * tail_f(d1, d2, F)));
        return (float)F;
    } catch (...) { return -1; }
}

// Two-sample t test of X against Y: pooled variance (equalvars) or Welch. tableT is the upper
// alpha/2 (two-sided) or alpha (one-sided) point; pval is two- or one-sided for |t|.
CN_EXPORT float STAT_TTest(TMatrix* X, TMatrix* Y, double* tableT, double* pval, float alpha, int32_t twosided,
                           int32_t equalvars) {
    try {
        const std::vector<double> x = sample_of(X), y = sample_of(Y);
        const double n1 = x.size(), n2 = y.size();
        if (n1 < 2 || n2 < 2) return -1;
        const double v1 = cn::var_of(x), v2 = cn::var_of(y);
        double se, df;
        if (equalvars) {
            df = n1 + n2 - 2;
            se = std::sqrt(((n1 - 1) * v1 + (n2 - 1) * v2) / df * (1 / n1 + 1 / n2));
        } else {
            const double a = v1 / n1, b = v2 / n2;
            se = std::sqrt(a + b);
            df = (a + b) * (a + b) / (a * a / (n1 - 1) + b * b / (n2 - 1));
        }
        if (!(se > 0)) return -1;
        const double t = (cn::mean_of(x) - cn::mean_of(y)) / se;
        set(tableT, upper_t(df, twosided ? alpha / 2.0 : alpha));
        set(pval, std::min(1.0, (twosided ? 2 : 1) * tail_t(df, t)));
        return (float)t;
    } catch (...) { return -1; }
}

// Paired t test on the differences X - Y of the rows where both are present.
CN_EXPORT float STAT_PairedTTest(TMatrix* X, TMatrix* Y, double* tableT, double* pval, float alpha, int32_t twosided) {
    try {
        if (cn::empty(X) || cn::empty(Y)) return -1;
        std::vector<double> d;
        const long n = std::min(cn::count(X), cn::count(Y));
        for (long i = 0; i < n; ++i)
            if (!std::isnan(X->aData[i]) && !std::isnan(Y->aData[i])) d.push_back((double)X->aData[i] - Y->aData[i]);
        if (d.size() < 2) return -1;
        const double se = std::sqrt(cn::var_of(d) / d.size());
        if (!(se > 0)) return -1;
        const double t = cn::mean_of(d) / se, df = d.size() - 1.0;
        set(tableT, upper_t(df, twosided ? alpha / 2.0 : alpha));
        set(pval, std::min(1.0, (twosided ? 2 : 1) * tail_t(df, t)));
        return (float)t;
    } catch (...) { return -1; }
}

// Kolmogorov-Smirnov (Lilliefors) test of normality of the first column of X, rows with a
// missing value left out. cdf: 5 x n rows sorted x, empirical cdf i/n, z scores, normal cdf of
// z, 0-based row index in X. kstat = max |F_n - Phi|; crit = asymptotic KS critical value
// sqrt(-ln(alpha/2)/2)/sqrt(n); critlc = Lilliefors critical value (estimated mean and sd) and
// pvalue its p-value. tail is not used (the test is two-sided). Returns 0, or -1 for fewer than
// 5 values or no spread.
CN_EXPORT int STAT_KSTest(TMatrix* X, TMatrix* cdf, int32_t tail, float alpha, double* crit, double* critlc,
                          double* pvalue, double* kstat) {
    (void)tail;
    try {
        if (cn::empty(X)) return -1;
        std::vector<std::pair<double, int>> v;
        for (int i = 0; i < X->NumRows; ++i)
            if (!std::isnan(cn::get(X, i, 0))) v.emplace_back(cn::get(X, i, 0), i);
        const double n = v.size();
        if (n < 5) return -1;
        std::stable_sort(v.begin(), v.end(), [](auto& a, auto& b) { return a.first < b.first; });
        std::vector<double> vals(v.size());
        for (size_t i = 0; i < v.size(); ++i) vals[i] = v[i].first;
        const double mean = cn::mean_of(vals), sd = std::sqrt(cn::var_of(vals));
        if (!(sd > 0)) return -1;
        cn::Mat out(5, v.size());
        double D = 0;
        for (size_t i = 0; i < v.size(); ++i) {
            const double z = (vals[i] - mean) / sd, phi = norm_cdf(z);
            out(0, i) = vals[i];
            out(1, i) = (i + 1) / n;
            out(2, i) = z;
            out(3, i) = phi;
            out(4, i) = v[i].second;
            D = std::max({D, (i + 1) / n - phi, phi - i / n});
        }
        if (cdf) cn::write(cdf, out);
        set(kstat, D);
        set(pvalue, lilliefors_p(D, n));
        set(crit, std::sqrt(-0.5 * std::log(alpha / 2.0)) / std::sqrt(n));
        // Lilliefors critical value: the D whose p-value is alpha (p falls as D grows).
        double lo = 0, hi = 1;
        for (int it = 0; it < 60; ++it) {
            const double mid = 0.5 * (lo + hi);
            (lilliefors_p(mid, n) > alpha ? lo : hi) = mid;
        }
        set(critlc, 0.5 * (lo + hi));
        return 0;
    } catch (...) { return -1; }
}

// Levene's test (deviations from the group means) for equal variances of X and Y:
// W ~ F(1, N-2); tableF the upper alpha point, pval = P(F > W).
CN_EXPORT float STAT_LevenesTest(TMatrix* X, TMatrix* Y, float alpha, double* tableF, double* pval) {
    try {
        std::vector<double> g[2] = {sample_of(X), sample_of(Y)};
        if (g[0].size() < 2 || g[1].size() < 2) return -1;
        const double N = g[0].size() + g[1].size(), k = 2;
        double zbar[2], zall = 0, within = 0;
        std::vector<double> z[2];
        for (int i = 0; i < 2; ++i) {
            const double m = cn::mean_of(g[i]);
            for (double x : g[i]) z[i].push_back(std::fabs(x - m));
            zbar[i] = cn::mean_of(z[i]);
            zall += std::accumulate(z[i].begin(), z[i].end(), 0.0);
        }
        zall /= N;
        double between = 0;
        for (int i = 0; i < 2; ++i) {
            between += z[i].size() * (zbar[i] - zall) * (zbar[i] - zall);
            for (double v : z[i]) within += (v - zbar[i]) * (v - zbar[i]);
        }
        if (!(within > 0)) return -1;
        const double W = (N - k) / (k - 1) * between / within;
        set(tableF, upper_f(k - 1, N - k, alpha));
        set(pval, tail_f(k - 1, N - k, W));
        return (float)W;
    } catch (...) { return -1; }
}

// Bartlett's test for equal variances of X and Y: statistic ~ chi-square(1); tableChi the upper
// alpha point, pval = P(chi2 > statistic).
CN_EXPORT float STAT_BartlettsTest(TMatrix* X, TMatrix* Y, float alpha, double* tableChi, double* pval) {
    try {
        const std::vector<double> g[2] = {sample_of(X), sample_of(Y)};
        if (g[0].size() < 2 || g[1].size() < 2) return -1;
        const double k = 2, N = g[0].size() + g[1].size();
        double pooled = 0, sumlog = 0, suminv = 0;
        for (const auto& s : g) {
            const double v = cn::var_of(s), df = s.size() - 1.0;
            if (!(v > 0)) return -1;
            pooled += df * v;
            sumlog += df * std::log(v);
            suminv += 1 / df;
        }
        pooled /= (N - k);
        const double stat = ((N - k) * std::log(pooled) - sumlog) / (1 + (suminv - 1 / (N - k)) / (3 * (k - 1)));
        set(tableChi, upper_chi2(k - 1, alpha));
        set(pval, bm::cdf(bm::complement(bm::chi_squared(k - 1), std::max(0.0, stat))));
        return (float)stat;
    } catch (...) { return -1; }
}

// Mardia's test of multivariate normality of the rows of X (rows with a missing value left out).
// results (11 x 1): 0 skewness hypothesis (1 = reject at alpha), 1 its p-value, 2 statistic
// n*b1p/6 ~ chi2(p(p+1)(p+2)/6), 3 critical value; 4-6 the same with the small-sample
// correction (hypothesis, p-value, statistic); 7 kurtosis hypothesis, 8 its two-sided p-value,
// 9 statistic z = (b2p - p(p+2)) / sqrt(8p(p+2)/n), 10 critical z (upper alpha/2).
// Returns 0, or -1 (results all zero) when there are not more rows than columns or the
// covariance is singular.
CN_EXPORT int STAT_Mardia(TMatrix* X, float alpha, TMatrix* results) {
    if (cn::empty(X) || cn::empty(results)) return -1;
    cn::prepare(results, results->NumRows, results->NumColumns, cn::planes(results), nullptr);
    try {
        const cn::Mat all = cn::read(X);
        std::vector<int> keep;
        for (int i = 0; i < all.rows(); ++i)
            if (!all.row(i).hasNaN()) keep.push_back(i);
        const double n = keep.size(), p = all.cols();
        if (n <= p || p < 1) return -1;
        cn::Mat x(keep.size(), all.cols());
        for (size_t i = 0; i < keep.size(); ++i) x.row(i) = all.row(keep[i]);
        x.rowwise() -= x.colwise().mean();
        const cn::Mat S = x.transpose() * x / n;  // maximum-likelihood covariance
        Eigen::LDLT<cn::Mat> ldlt(S);
        if (ldlt.info() != Eigen::Success || !(ldlt.vectorD().minCoeff() > 1e-12 * ldlt.vectorD().maxCoeff()))
            return -1;
        const cn::Mat G = x * ldlt.solve(x.transpose());
        const double b1 = G.array().cube().sum() / (n * n);
        const double b2 = G.diagonal().array().square().sum() / n;
        const double df = p * (p + 1) * (p + 2) / 6;
        const double skew = n * b1 / 6;
        const double c = (p + 1) * (n + 1) * (n + 3) / (n * ((n + 1) * (p + 1) - 6));
        const double skewSmall = n * c * b1 / 6;
        const double z = (b2 - p * (p + 2)) / std::sqrt(8 * p * (p + 2) / n);
        const double pSkew = bm::cdf(bm::complement(bm::chi_squared(df), skew));
        const double pSmall = bm::cdf(bm::complement(bm::chi_squared(df), skewSmall));
        const double pKurt = std::min(1.0, 2 * (1 - norm_cdf(std::fabs(z))));
        const double r[11] = {pSkew < alpha ? 1.0 : 0.0, pSkew, skew, upper_chi2(df, alpha),
                              pSmall < alpha ? 1.0 : 0.0, pSmall, skewSmall,
                              pKurt < alpha ? 1.0 : 0.0, pKurt, z,
                              bm::quantile(bm::complement(bm::normal(0, 1), alpha / 2.0))};
        cn::write(results, Eigen::Map<const cn::Mat>(r, 11, 1));
        return 0;
    } catch (...) { return -1; }
}
