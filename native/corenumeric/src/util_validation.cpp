// compute_r2 and computeexvalidation: prediction diagnostics rebuilt for models read from
// legacy model files (UnscFileReaderWrapper). Prediction matrices are samples x responses
// with one plane per model size; when a matrix has nPCs + 1 planes, plane 0 is the
// zero-component model and plane a + 1 holds a components, otherwise plane a - 1 does.
#include "tmatrix.h"

namespace {

int plane_for(const TMatrix* m, int a /* 1-based number of components */, int nPCs) {
    const int P = cn::planes(m);
    const int k = (P == nPCs + 1) ? a : a - 1;
    return (k >= 0 && k < P) ? k : -1;
}

// 1 - sum (y - yhat)^2 / sum (y - mean y)^2 over the samples where both are present.
double r_square(const cn::Vec& y, const cn::Vec& yhat) {
    std::vector<double> ys;
    for (Eigen::Index i = 0; i < y.size(); ++i)
        if (!std::isnan(y[i]) && !std::isnan(yhat[i])) ys.push_back(y[i]);
    const double m = cn::mean_of(ys);
    double ssr = 0, sst = 0;
    for (Eigen::Index i = 0; i < y.size(); ++i)
        if (!std::isnan(y[i]) && !std::isnan(yhat[i])) {
            ssr += (y[i] - yhat[i]) * (y[i] - yhat[i]);
            sst += (y[i] - m) * (y[i] - m);
        }
    return sst > 0 ? 1 - ssr / sst : cn::NaN;
}

// The nine diagnostics of an "extraval" matrix for predictions p against references r:
// RMSEP, SEP, Bias, Slope, Offset, Correlation, SEPCorr, ICM_Slope, ICM_Offset. Slope and
// offset fit p = offset + slope * r; the ICM (inverse calibration model) fits r on p; SEPCorr
// is the SEP after the predictions are corrected with the ICM.
void diagnostics(const cn::Vec& r, const cn::Vec& p, double* out) {
    std::vector<std::pair<double, double>> v;
    for (Eigen::Index i = 0; i < r.size(); ++i)
        if (!std::isnan(r[i]) && !std::isnan(p[i])) v.emplace_back(r[i], p[i]);
    for (int k = 0; k < 9; ++k) out[k] = cn::NaN;
    const double n = v.size();
    if (n < 2) return;
    double mr = 0, mp = 0;
    for (auto& e : v) { mr += e.first; mp += e.second; }
    mr /= n; mp /= n;
    double srr = 0, spp = 0, srp = 0, sd2 = 0;
    for (auto& e : v) {
        srr += (e.first - mr) * (e.first - mr);
        spp += (e.second - mp) * (e.second - mp);
        srp += (e.first - mr) * (e.second - mp);
        sd2 += (e.second - e.first) * (e.second - e.first);
    }
    const double bias = mp - mr;
    out[0] = std::sqrt(sd2 / n);
    out[1] = std::sqrt(std::max(0.0, (sd2 - n * bias * bias) / (n - 1)));
    out[2] = bias;
    if (srr > 0) { out[3] = srp / srr; out[4] = mp - out[3] * mr; }
    if (srr > 0 && spp > 0) out[5] = srp / std::sqrt(srr * spp);
    if (spp > 0) {
        out[7] = srp / spp;
        out[8] = mr - out[7] * mp;
        double s = 0;
        for (auto& e : v) {
            const double d = out[8] + out[7] * e.second - e.first;
            s += d * d;
        }
        out[6] = std::sqrt(s / (n - 1));
    }
}

}  // namespace

// output: responses x nPCs, plane 0 the calibration R² (Y against pYPredCal), plane 1 the
// validation R² (pYPredVal), plane 2 the R² of pYPredicted, as far as output has planes; a
// missing prediction matrix leaves its plane 0.
CN_EXPORT void compute_r2(TMatrix* pY, TMatrix* pYPredCal, TMatrix* pYPredVal, TMatrix* pYPredicted, TMatrix* output,
                          int32_t nPCs) {
    if (cn::empty(pY) || cn::empty(output) || nPCs < 1) return;
    const cn::Mat Y = cn::read(pY);
    cn::prepare(output, output->NumRows, output->NumColumns, cn::planes(output), nullptr);
    const TMatrix* preds[3] = {pYPredCal, pYPredVal, pYPredicted};
    for (int s = 0; s < 3 && s < cn::planes(output); ++s) {
        if (cn::empty(preds[s])) continue;
        for (int a = 1; a <= nPCs && a <= output->NumColumns; ++a) {
            const int k = plane_for(preds[s], a, nPCs);
            if (k < 0) continue;
            const cn::Mat P = cn::read(preds[s], k);
            for (int y = 0; y < Y.cols() && y < P.cols() && y < output->NumRows; ++y)
                if (P.rows() == Y.rows()) cn::at(output, y, a - 1, s) = (float)r_square(Y.col(y), P.col(y));
        }
    }
}

// output: nPCs x 9 x responses, the "extraval" layout (RMSEP, SEP, Bias, Slope, Offset,
// Correlation, SEPCorr, ICM_Slope, ICM_Offset). The cross-validated predictions pYCalVal are
// compared with the calibration fit pYPredCal of the same model size (the file holds no
// reference values). RMSEP is taken from pRMSEVal when given (model sizes down the rows, with
// a leading zero-component row when it has nPCs + 1 rows; one column per response).
CN_EXPORT void computeexvalidation(TMatrix* pYPredCal, TMatrix* pYCalVal, TMatrix* pRMSEVal, TMatrix* output,
                                   int32_t nPCs) {
    if (cn::empty(pYPredCal) || cn::empty(pYCalVal) || cn::empty(output) || nPCs < 1) return;
    cn::prepare(output, output->NumRows, output->NumColumns, cn::planes(output), nullptr);
    const cn::Mat rmse = cn::read(pRMSEVal);
    const int rmseOffset = rmse.rows() == nPCs + 1 ? 1 : 0;
    double d[9];
    for (int a = 1; a <= nPCs && a <= output->NumRows; ++a) {
        const int kc = plane_for(pYPredCal, a, nPCs), kv = plane_for(pYCalVal, a, nPCs);
        if (kc < 0 || kv < 0) continue;
        const cn::Mat C = cn::read(pYPredCal, kc), V = cn::read(pYCalVal, kv);
        if (C.rows() != V.rows()) continue;
        for (int y = 0; y < C.cols() && y < V.cols() && y < cn::planes(output); ++y) {
            diagnostics(C.col(y), V.col(y), d);
            const int rr = a - 1 + rmseOffset;
            if (rr < rmse.rows() && y < rmse.cols()) d[0] = rmse(rr, y);
            for (int s = 0; s < 9 && s < output->NumColumns; ++s) cn::at(output, a - 1, s, y) = (float)d[s];
        }
    }
}
