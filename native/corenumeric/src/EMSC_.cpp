// EMSC family: (extended) multiplicative scatter correction (Martens & Stark 1991).
// Each spectrum x (a row) is fitted by weighted least squares to
//   x = a + b m + d c + e c^2 + f m^2 + sum h_j good_j + sum g_k bad_k
// where m is the reference spectrum (the mean of the reference rows, or of the non-test rows),
// c the channel index scaled to [-1, 1], and the corrected spectrum is
//   (x - a - [d c] - [e c^2] - [f m^2] - goodWeight sum h_j good_j - badWeight sum g_k bad_k) / b.
// Flags: modOffset / modSlope 1 = modelled (b fixed to 1 when the slope is not modelled,
// -2/-2 = MSC common offset); modChannel / modSqChannel / modSqSpectrum 1 = model & subtract,
// -1 = model only, 0 = not used. Omitted variables and missing values get weight 0 in the fit.
// Channel weights are reweighted nWeightIter times by 1 / rms residual of each channel.
// State lives between EMSC_Init and EMSC_Terminate; getters write into pre-sized outputs and
// return 0, or -1 when the item was not computed.
#include "tmatrix.h"

#include <algorithm>

using namespace cn;

namespace {

struct State {
    Mat ref, good, bad, chWgts0, test, omit;
    float goodWeight = 0, badWeight = 0;
    int weightIter = 0;
    bool computed = false;
    bool hasChannel = false, hasSqChannel = false, hasSqSpectrum = false;
    Vec m, weights, offset, slope, chCoef, sqChCoef, sqSpecCoef;
    Mat goodCoef, badCoef;
};

State st;

void reset() { st = State(); }

int get_column(TMatrix* out, const Vec& v, bool ok) {
    if (!ok || !st.computed || !out) return -1;
    Mat mv = v;
    return write(out, mv) ? 0 : -1;
}

}  // namespace

CN_EXPORT int EMSC_Init() {
    reset();
    return 0;
}

CN_EXPORT void EMSC_Terminate() { reset(); }

CN_EXPORT void EMSC_SetRefSpectra(TMatrix* p) { st.ref = read(p); }
CN_EXPORT void EMSC_SetGoodSpectra(TMatrix* p, float w) { st.good = read(p); st.goodWeight = w; }
CN_EXPORT void EMSC_SetBadSpectra(TMatrix* p, float w) { st.bad = read(p); st.badWeight = w; }
CN_EXPORT void EMSC_SetChWgts(TMatrix* p, int32_t iter) { st.chWgts0 = read(p); st.weightIter = iter; }
CN_EXPORT void EMSC_SetTestset(TMatrix* p) { st.test = read(p); }
CN_EXPORT void EMSC_SetOmitVars(TMatrix* p) { st.omit = read(p); }

CN_EXPORT int Compute(TMatrix* pMatrix, int32_t modOffset, int32_t modChannel, int32_t modSqChannel,
                      int32_t modSqSpectrum, int32_t modSlope) {
    st.computed = false;
    if (empty(pMatrix)) return -1;
    Mat X = read(pMatrix);
    const int n = (int)X.rows(), p = (int)X.cols();
    if ((st.good.size() && st.good.cols() != p) || (st.bad.size() && st.bad.cols() != p)) return -1;

    // Reference spectrum.
    std::vector<bool> isTest(n, false);
    for (Eigen::Index k = 0; k < st.test.size(); ++k) {
        int i = (int)st.test(k);
        if (i >= 0 && i < n) isTest[i] = true;
    }
    const Mat& src = (st.ref.size() && st.ref.cols() == p) ? st.ref : X;
    st.m = Vec::Constant(p, NaN);
    for (int j = 0; j < p; ++j) {
        double s = 0;
        int cnt = 0;
        for (int i = 0; i < src.rows(); ++i)
            if ((&src != &X || !isTest[i]) && !std::isnan(src(i, j))) { s += src(i, j); ++cnt; }
        if (cnt) st.m[j] = s / cnt;
    }

    // Channel weights: given ones (omitted variables set to 0) or 1.
    Vec w = Vec::Ones(p);
    if (st.chWgts0.size() == p)
        for (int j = 0; j < p; ++j) w[j] = st.chWgts0(j);
    for (Eigen::Index k = 0; k < st.omit.size(); ++k) {
        int j = (int)st.omit(k);
        if (j >= 0 && j < p) w[j] = 0;
    }
    const Vec fixedZero = (w.array() == 0).cast<double>();

    // Model terms.
    const bool offsetOn = modOffset != 0, slopeOn = modSlope > 0;
    st.hasChannel = modChannel != 0;
    st.hasSqChannel = modSqChannel != 0;
    st.hasSqSpectrum = modSqSpectrum != 0;
    std::vector<Vec> terms;     // regressors (columns over variables)
    std::vector<double> subtract;  // fraction of each fitted term removed from x
    auto add = [&](const Vec& t, double s) { terms.push_back(t); subtract.push_back(s); };
    Vec c(p);
    for (int j = 0; j < p; ++j) c[j] = p > 1 ? 2.0 * j / (p - 1) - 1.0 : 0.0;
    const int iOffset = offsetOn ? (int)terms.size() : -1;
    if (offsetOn) add(Vec::Ones(p), 1);
    const int iSlope = slopeOn ? (int)terms.size() : -1;
    if (slopeOn) add(st.m, 0);
    const int iCh = st.hasChannel ? (int)terms.size() : -1;
    if (st.hasChannel) add(c, modChannel > 0 ? 1 : 0);
    const int iSqCh = st.hasSqChannel ? (int)terms.size() : -1;
    if (st.hasSqChannel) add(c.array().square(), modSqChannel > 0 ? 1 : 0);
    const int iSqSp = st.hasSqSpectrum ? (int)terms.size() : -1;
    if (st.hasSqSpectrum) add(st.m.array().square(), modSqSpectrum > 0 ? 1 : 0);
    const int iGood = (int)terms.size();
    for (int k = 0; k < st.good.rows(); ++k) add(st.good.row(k).transpose(), st.goodWeight);
    const int iBad = (int)terms.size();
    for (int k = 0; k < st.bad.rows(); ++k) add(st.bad.row(k).transpose(), st.badWeight);
    const int q = (int)terms.size();
    if (q == 0) return -1;

    Mat coef = Mat::Zero(n, q);
    Mat resid = Mat::Constant(n, p, NaN);
    for (int iter = 0; iter <= std::max(0, st.weightIter); ++iter) {
        for (int i = 0; i < n; ++i) {
            std::vector<int> used;
            for (int j = 0; j < p; ++j) {
                bool ok = w[j] > 0 && !std::isnan(X(i, j));
                for (int t = 0; t < q && ok; ++t) ok = !std::isnan(terms[t][j]);
                if (ok && !slopeOn) ok = !std::isnan(st.m[j]);
                if (ok) used.push_back(j);
            }
            if ((int)used.size() < q) continue;
            Mat A(used.size(), q);
            Vec y(used.size());
            for (size_t k = 0; k < used.size(); ++k) {
                const int j = used[k];
                const double sw = std::sqrt(w[j]);
                for (int t = 0; t < q; ++t) A(k, t) = sw * terms[t][j];
                y[k] = sw * (X(i, j) - (slopeOn ? 0.0 : st.m[j]));
            }
            Vec b = A.colPivHouseholderQr().solve(y);
            coef.row(i) = b.transpose();
            for (int j = 0; j < p; ++j) {
                double fit = slopeOn ? 0.0 : st.m[j];
                for (int t = 0; t < q; ++t) fit += b[t] * terms[t][j];
                resid(i, j) = X(i, j) - fit;
            }
        }
        if (iter == st.weightIter) break;
        for (int j = 0; j < p; ++j) {  // reweighting: 1 / rms residual per channel
            if (fixedZero[j] > 0) continue;
            double ss = 0;
            int cnt = 0;
            for (int i = 0; i < n; ++i)
                if (!std::isnan(resid(i, j))) { ss += resid(i, j) * resid(i, j); ++cnt; }
            double rms = cnt ? std::sqrt(ss / cnt) : 0;
            w[j] = 1.0 / std::max(rms, 1e-12);
        }
        double mean = 0;
        int cnt = 0;
        for (int j = 0; j < p; ++j)
            if (w[j] > 0) { mean += w[j]; ++cnt; }
        if (cnt && mean > 0) w *= cnt / mean;
    }

    // Corrected spectra, in place.
    for (int i = 0; i < n; ++i) {
        for (int j = 0; j < p; ++j) {
            double v = X(i, j);
            for (int t = 0; t < q; ++t)
                if (subtract[t] != 0) v -= subtract[t] * coef(i, t) * terms[t][j];
            if (slopeOn) v /= coef(i, iSlope);
            at(pMatrix, i, j) = (float)v;
        }
    }

    auto column = [&](int t, double dflt) { return t >= 0 ? Vec(coef.col(t)) : Vec::Constant(n, dflt); };
    st.offset = column(iOffset, 0);
    st.slope = column(iSlope, 1);
    st.chCoef = column(iCh, 0);
    st.sqChCoef = column(iSqCh, 0);
    st.sqSpecCoef = column(iSqSp, 0);
    st.goodCoef = coef.middleCols(iGood, st.good.rows());
    st.badCoef = coef.middleCols(iBad, st.bad.rows());
    st.weights = w;
    st.computed = true;
    return 0;
}

CN_EXPORT int EMSC_GetRefSpectra(TMatrix* out) {
    if (!st.computed || empty(out) || cols(out) != st.m.size()) return -1;
    Mat r = st.m.transpose().replicate(rows(out), 1);  // every row holds the reference
    return write(out, r) ? 0 : -1;
}

CN_EXPORT int EMSC_GetMSCMean(TMatrix* out) {
    if (!st.computed || empty(out)) return -1;
    Mat r = Mat::Constant(1, 1, mean_of(finite_values(st.m)));  // mean level of the reference spectrum
    return write(out, r) ? 0 : -1;
}

CN_EXPORT int EMSC_GetGoodSpectra(TMatrix* out) {
    if (!st.computed || st.good.size() == 0) return -1;
    return write(out, st.good) ? 0 : -1;
}

CN_EXPORT int EMSC_GetBadSpectra(TMatrix* out) {
    if (!st.computed || st.bad.size() == 0) return -1;
    return write(out, st.bad) ? 0 : -1;
}

CN_EXPORT int EMSC_GetGoodSpectrumCoeffs(TMatrix* out) {
    if (!st.computed || st.good.size() == 0) return -1;
    return write(out, st.goodCoef) ? 0 : -1;
}

CN_EXPORT int EMSC_GetBadSpectrumCoeffs(TMatrix* out) {
    if (!st.computed || st.bad.size() == 0) return -1;
    return write(out, st.badCoef) ? 0 : -1;
}

CN_EXPORT int EMSC_GetChWgts(TMatrix* out) {
    if (!st.computed) return -1;
    Mat r = st.weights.transpose();
    return write(out, r) ? 0 : -1;
}

CN_EXPORT int EMSC_GetOffsetCoeffs(TMatrix* out) { return get_column(out, st.offset, true); }
CN_EXPORT int EMSC_GetSlopeCoeffs(TMatrix* out) { return get_column(out, st.slope, true); }
CN_EXPORT int EMSC_GetChannelCoeffs(TMatrix* out) { return get_column(out, st.chCoef, st.hasChannel); }
CN_EXPORT int EMSC_GetSqChannelCoeffs(TMatrix* out) { return get_column(out, st.sqChCoef, st.hasSqChannel); }
CN_EXPORT int EMSC_GetSqSpectrumCoeffs(TMatrix* out) { return get_column(out, st.sqSpecCoef, st.hasSqSpectrum); }
