// Shared contract between the C# TMatrix (ELROTIA.Interfaces/src/TMatrix.cs) and the native core.
//
// A TMatrix is float32, row-major with the plane index fastest: element (i, j, k) sits at
// (i * NumColumns + j) * NumPlanes + k. Inputs are read; outputs are either pre-sized by C#
// (AllocateTMatrix) and written in place, or tagged id 2000 with no buffer, in which case the
// library sets the sizes and a buffer it owns (see OwnedStore). A NULL pointer or a matrix with
// no elements / no data means "no matrix". Missing values are NaN.
// Return codes: 0 = success, -1 = failure (bad sizes, numerical failure), unless a function says
// otherwise.
#pragma once

#include <Eigen/Dense>
#include <cmath>
#include <cstdint>
#include <list>
#include <vector>

#define CN_EXPORT extern "C" __attribute__((visibility("default")))

extern "C" {
struct TMatrix {
    int32_t id;
    int32_t NumRows;
    int32_t NumColumns;
    int32_t NumPlanes;
    float* aData;
};
}

namespace cn {

using Mat = Eigen::MatrixXd;
using Vec = Eigen::VectorXd;

constexpr int kOwnedId = 2000;  // output whose buffer the library owns
constexpr double NaN = std::numeric_limits<double>::quiet_NaN();

inline int rows(const TMatrix* m) { return m ? m->NumRows : 0; }
inline int cols(const TMatrix* m) { return m ? m->NumColumns : 0; }
inline int planes(const TMatrix* m) { return m ? (m->NumPlanes > 0 ? m->NumPlanes : 1) : 0; }
inline long count(const TMatrix* m) { return m ? (long)rows(m) * cols(m) * planes(m) : 0; }
// "No matrix": NULL, no elements or no data.
inline bool empty(const TMatrix* m) { return !m || count(m) <= 0 || !m->aData; }

inline float& at(TMatrix* m, int i, int j, int k = 0) {
    return m->aData[((long)i * m->NumColumns + j) * planes(m) + k];
}
inline double get(const TMatrix* m, int i, int j, int k = 0) {
    return m->aData[((long)i * m->NumColumns + j) * planes(m) + k];
}

// Reads one plane of an input into a double matrix (empty matrix for "no matrix").
Mat read(const TMatrix* m, int plane = 0);

// Buffers for id-2000 outputs. Each family keeps one store and calls release() in its Init and
// Terminate; the C# side never frees a buffer tagged 2000.
class OwnedStore {
public:
    float* allocate(long n);
    void release();
    ~OwnedStore() { release(); }
private:
    std::list<std::vector<float>> buffers_;
};

// Makes an output ready to receive rows x cols x planes values. A matrix tagged 2000 (or passed
// with no buffer) gets the sizes and a zeroed buffer from the store, and id 2000. A pre-sized
// matrix keeps its sizes; it is zeroed so that cells the result does not cover are defined.
// Returns false when there is nowhere to write (NULL, or no buffer and no store).
bool prepare(TMatrix* out, int r, int c, int p, OwnedStore* store);

// Writes a matrix into plane `plane` of an output prepared above (or pre-sized): the overlap of
// the two shapes is copied. write() prepares first (one plane, zeroing the rest).
void write_plane(TMatrix* out, const Mat& src, int plane);
bool write(TMatrix* out, const Mat& src, OwnedStore* store = nullptr);

// Column helpers that skip NaN.
std::vector<double> finite_values(const Eigen::Ref<const Vec>& v);
double mean_of(const std::vector<double>& v);
double var_of(const std::vector<double>& v);  // n-1 denominator; NaN when n < 2

}  // namespace cn

// Progress/text/warning callback registered by Oblevex's StatusMessageListener (see callback.cpp).
namespace cn {
// progress > 0: progress percentage plus text; 0: status text only; -1: warning.
void report(float progress, const char* fmt, ...);
}
