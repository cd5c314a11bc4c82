// Column/row spread utilities: computeweight (WeightCtrl), stddev (ASCIIModelWriter),
// doublecenter (LPLS) and StandardSelect (frmSampleSelection).
#include "tmatrix.h"

#include <limits>

namespace {
// Weight codes of WeightCtrl.
enum WeightCode { Constant = 0, InverseSDev = 1, Downweight = 2 };
// A downweighted variable keeps a tiny share of its standardised variance, so it follows the
// model (loadings can still be shown) without influencing it.
constexpr double kDownweightFactor = 1e-5;

double column_sdev(const cn::Mat& X, int j) {
    return std::sqrt(cn::var_of(cn::finite_values(X.col(j))));
}
}

// dataMatrix: samples x variables; pWgtConst: variables x 2 holding A and B; wgtCode: one code per
// variable; wgtMatrix: 1 x variables receiving the weights.
//   code 0: A;   code 1: A / (SDev + B);   code 2 (downweighted): 1e-5 / SDev.
// A variable with no spread (SDev + B == 0) gets weight 0 under codes 1 and 2.
CN_EXPORT void computeweight(TMatrix* dataMatrix, TMatrix* pWgtConst, const int32_t* wgtCode, TMatrix* wgtMatrix) {
    if (cn::empty(dataMatrix) || cn::empty(wgtMatrix) || !wgtCode) return;
    const cn::Mat X = cn::read(dataMatrix);
    const cn::Mat AB = cn::read(pWgtConst);
    const int p = (int)X.cols();
    cn::Mat w = cn::Mat::Zero(1, p);
    for (int j = 0; j < p; ++j) {
        const double A = j < AB.rows() ? AB(j, 0) : 1.0;
        const double B = (j < AB.rows() && AB.cols() > 1) ? AB(j, 1) : 0.0;
        double sd;
        switch (wgtCode[j]) {
        case Constant:
            w(0, j) = A;
            break;
        case InverseSDev:
            sd = column_sdev(X, j);
            w(0, j) = (std::isfinite(sd) && sd + B != 0) ? A / (sd + B) : 0.0;
            break;
        case Downweight:
            sd = column_sdev(X, j);
            w(0, j) = (std::isfinite(sd) && sd > 0) ? kDownweightFactor / sd : 0.0;
            break;
        default:
            w(0, j) = A;
        }
    }
    cn::write(wgtMatrix, w);
}

// Sample standard deviation (n - 1), missing values skipped. type 0: one value per column into a
// 1 x columns output; type 1: one value per row into a rows x 1 output.
CN_EXPORT int stddev(TMatrix* data, uint32_t type, TMatrix* output) {
    if (cn::empty(data) || cn::empty(output) || type > 1) return -1;
    const cn::Mat X = cn::read(data);
    cn::Mat s;
    if (type == 0) {
        s.resize(1, X.cols());
        for (int j = 0; j < X.cols(); ++j) s(0, j) = std::sqrt(cn::var_of(cn::finite_values(X.col(j))));
    } else {
        s.resize(X.rows(), 1);
        for (int i = 0; i < X.rows(); ++i)
            s(i, 0) = std::sqrt(cn::var_of(cn::finite_values(X.row(i).transpose())));
    }
    cn::write(output, s);
    return 0;
}

// In place: x_ij - rowmean_i - colmean_j + grandmean, per plane, missing values left missing
// and left out of the means.
CN_EXPORT int doublecenter(TMatrix* mat) {
    if (cn::empty(mat)) return -1;
    for (int k = 0; k < cn::planes(mat); ++k) {
        const cn::Mat X = cn::read(mat, k);
        cn::Vec rm(X.rows()), cm(X.cols());
        for (int i = 0; i < X.rows(); ++i) rm[i] = cn::mean_of(cn::finite_values(X.row(i).transpose()));
        for (int j = 0; j < X.cols(); ++j) cm[j] = cn::mean_of(cn::finite_values(X.col(j)));
        std::vector<double> all;
        for (int i = 0; i < X.rows(); ++i)
            for (int j = 0; j < X.cols(); ++j)
                if (!std::isnan(X(i, j))) all.push_back(X(i, j));
        const double gm = cn::mean_of(all);
        for (int i = 0; i < X.rows(); ++i)
            for (int j = 0; j < X.cols(); ++j)
                if (!std::isnan(X(i, j))) cn::at(mat, i, j, k) = (float)(X(i, j) - rm[i] - cm[j] + gm);
    }
    return 0;
}

namespace {
// Euclidean distance over the variables present in both rows.
double row_distance(const cn::Mat& X, int a, int b) {
    double s = 0;
    for (int j = 0; j < X.cols(); ++j) {
        const double d = X(a, j) - X(b, j);
        if (!std::isnan(d)) s += d * d;
    }
    return std::sqrt(s);
}
}

// Kennard-Stone selection of numSamples representative rows: start with the two rows farthest
// apart (for one sample, the row nearest the mean), then repeatedly add the row farthest from its
// nearest selected row. samplesToSelect (1 x numSamples) receives 0-based row indices in
// selection order.
CN_EXPORT int StandardSelect(TMatrix* dataMatrix, int64_t numSamples, TMatrix* samplesToSelect) {
    if (cn::empty(dataMatrix) || cn::empty(samplesToSelect) || numSamples < 1) return -1;
    const cn::Mat X = cn::read(dataMatrix);
    const int n = (int)X.rows();
    if (numSamples > n) return -1;
    std::vector<int> chosen;
    std::vector<bool> used(n, false);
    if (numSamples == 1) {
        cn::Mat centre(1, X.cols());
        for (int j = 0; j < X.cols(); ++j) centre(0, j) = cn::mean_of(cn::finite_values(X.col(j)));
        cn::Mat Xc(n + 1, X.cols());
        Xc << X, centre;
        int best = 0;
        for (int i = 1; i < n; ++i)
            if (row_distance(Xc, i, n) < row_distance(Xc, best, n)) best = i;
        chosen.push_back(best);
    } else {
        int a = 0, b = std::min(1, n - 1);
        double dmax = -1;
        for (int i = 0; i < n; ++i)
            for (int j = i + 1; j < n; ++j) {
                const double d = row_distance(X, i, j);
                if (d > dmax) { dmax = d; a = i; b = j; }
            }
        chosen = {a, b};
        used[a] = used[b] = true;
        std::vector<double> nearest(n);
        for (int i = 0; i < n; ++i) nearest[i] = std::min(row_distance(X, i, a), row_distance(X, i, b));
        while ((int64_t)chosen.size() < numSamples) {
            int next = -1;
            for (int i = 0; i < n; ++i)
                if (!used[i] && (next < 0 || nearest[i] > nearest[next])) next = i;
            chosen.push_back(next);
            used[next] = true;
            for (int i = 0; i < n; ++i) nearest[i] = std::min(nearest[i], row_distance(X, i, next));
        }
    }
    cn::Mat out(1, chosen.size());
    for (size_t k = 0; k < chosen.size(); ++k) out(0, k) = chosen[k];
    cn::write(samplesToSelect, out);
    return 0;
}
