// Helpers for the TMatrix contract described in tmatrix.h.
#include "tmatrix.h"

#include <algorithm>

namespace cn {

Mat read(const TMatrix* m, int plane) {
    if (empty(m)) return Mat();
    const int r = rows(m), c = cols(m);
    if (plane < 0 || plane >= planes(m)) return Mat();
    Mat out(r, c);
    for (int i = 0; i < r; ++i)
        for (int j = 0; j < c; ++j) out(i, j) = get(m, i, j, plane);
    return out;
}

float* OwnedStore::allocate(long n) {
    buffers_.emplace_back(std::max(n, 1L), 0.0f);
    return buffers_.back().data();
}

void OwnedStore::release() { buffers_.clear(); }

bool prepare(TMatrix* out, int r, int c, int p, OwnedStore* store) {
    if (!out) return false;
    if (p < 1) p = 1;
    if (out->id == kOwnedId || !out->aData) {
        if (!store) return false;
        out->aData = store->allocate((long)r * c * p);
        out->NumRows = r;
        out->NumColumns = c;
        out->NumPlanes = p;
        out->id = kOwnedId;
        return true;
    }
    std::fill(out->aData, out->aData + count(out), 0.0f);
    return true;
}

void write_plane(TMatrix* out, const Mat& src, int plane) {
    if (empty(out) || plane >= planes(out)) return;
    const int r = std::min<int>(rows(out), (int)src.rows());
    const int c = std::min<int>(cols(out), (int)src.cols());
    for (int i = 0; i < r; ++i)
        for (int j = 0; j < c; ++j) at(out, i, j, plane) = (float)src(i, j);
}

bool write(TMatrix* out, const Mat& src, OwnedStore* store) {
    if (!prepare(out, (int)src.rows(), (int)src.cols(), 1, store)) return false;
    write_plane(out, src, 0);
    return true;
}

std::vector<double> finite_values(const Eigen::Ref<const Vec>& v) {
    std::vector<double> out;
    out.reserve(v.size());
    for (Eigen::Index i = 0; i < v.size(); ++i)
        if (!std::isnan(v[i])) out.push_back(v[i]);
    return out;
}

double mean_of(const std::vector<double>& v) {
    if (v.empty()) return NaN;
    double s = 0;
    for (double x : v) s += x;
    return s / v.size();
}

double var_of(const std::vector<double>& v) {
    if (v.size() < 2) return NaN;
    const double m = mean_of(v);
    double s = 0;
    for (double x : v) s += (x - m) * (x - m);
    return s / (v.size() - 1);
}

}  // namespace cn
