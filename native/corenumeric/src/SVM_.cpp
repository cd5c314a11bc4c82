// SVM_*: support vector machine classification through Debian's libsvm (SVMWrapper builds,
// SVMClassify classifies). Build: SVM_Init, SVM_BuildModel, SVM_GetModel, SVM_PredictCompare,
// SVM_GetConfusion, SVM_Terminate. Classify: SVM_Init, SVM_SetModel, SVM_Predict, SVM_Terminate.
//
// The arguments are the dialog's command line: -s type (0 C-SVC, 1 nu-SVC), -t kernel (0 linear,
// 1 polynomial, 2 radial basis function, 3 sigmoid), -d degree, -g gamma, -r coef0, -C cost,
// -N nu, -v folds of cross validation. Class labels are the Y values (category positions).
// The model travels in three matrices:
//   support vectors: one row per support vector, its p variables then its nr_class - 1 coefficients
//   parameters (9 x nr_class): svm type, kernel, degree, gamma, coef0, nr_class, number of support
//     vectors in column 0; the class labels (row 7) and support vectors per class (row 8) per column
//   probabilities (3 x pairs): rho, probA, probB of each pairwise decision function
#include <libsvm/svm.h>

#include <cstdlib>
#include <sstream>
#include <string>

#include "tmatrix.h"

namespace {

using cn::Mat;

// A model whose arrays this file owns (copied from svm_train's model or from the matrices).
struct StoredModel {
    svm_model m{};
    std::vector<svm_node> nodes;
    std::vector<svm_node*> sv;
    std::vector<std::vector<double>> coef;
    std::vector<double*> coefPtr;
    std::vector<double> rho, probA, probB;
    std::vector<int> label, nSV;
    int p = 0;

    void link() {
        sv.resize(m.l);
        for (int i = 0; i < m.l; ++i) sv[i] = &nodes[size_t(i) * (p + 1)];
        coefPtr.resize(coef.size());
        for (size_t k = 0; k < coef.size(); ++k) coefPtr[k] = coef[k].data();
        m.SV = sv.data();
        m.sv_coef = coefPtr.data();
        m.rho = rho.data();
        m.probA = probA.empty() ? nullptr : probA.data();
        m.probB = probB.empty() ? nullptr : probB.data();
        m.label = label.data();
        m.nSV = nSV.data();
        m.sv_indices = nullptr;
        m.free_sv = 0;
    }
};

struct Session {
    bool hasModel = false;
    StoredModel model;
    double cvAccuracy = -1;   // percent, when -v was given
    std::vector<double> trainY;
    Mat confusion;
};

Session g;

void quiet(const char*) {}

std::vector<svm_node> row_nodes(const Mat& X, Eigen::Index i) {
    std::vector<svm_node> r(X.cols() + 1);
    for (Eigen::Index j = 0; j < X.cols(); ++j) r[j] = svm_node{int(j + 1), X(i, j)};
    r[X.cols()] = svm_node{-1, 0};
    return r;
}

double predict_row(const Mat& X, Eigen::Index i) {
    std::vector<svm_node> r = row_nodes(X, i);
    return svm_predict(&g.model.m, r.data());
}

int class_index(double label) {
    for (size_t k = 0; k < g.model.label.size(); ++k)
        if (g.model.label[k] == int(std::lround(label))) return int(k);
    return -1;
}

}  // namespace

CN_EXPORT int SVM_Init() {
    g = Session();
    svm_set_print_string_function(quiet);
    return 0;
}

CN_EXPORT void SVM_Terminate() {
    g = Session();
}

// X: samples x variables; Y: samples x 1 class labels. Returns 0 when the model is built.
CN_EXPORT uint32_t SVM_BuildModel(TMatrix* X, TMatrix* Y, const char* args, uint32_t* numSVs, uint32_t* numCls) {
    g = Session();
    svm_set_print_string_function(quiet);
    const Mat x = cn::read(X), y = cn::read(Y);
    if (x.rows() < 2 || y.rows() != x.rows()) return 1;
    svm_parameter par{};
    par.svm_type = C_SVC;
    par.kernel_type = RBF;
    par.degree = 3;
    par.gamma = 1.0 / double(x.cols());
    par.C = 1;
    par.nu = 0.5;
    par.cache_size = 100;
    par.eps = 1e-3;
    par.shrinking = 1;
    int folds = 0;
    std::istringstream in(args ? args : "");
    std::string opt;
    while (in >> opt) {
        double v = 0;
        if (opt.size() != 2 || opt[0] != '-' || !(in >> v)) return 2;
        switch (opt[1]) {
            case 's': par.svm_type = int(v); break;
            case 't': par.kernel_type = int(v); break;
            case 'd': par.degree = int(v); break;
            case 'g': par.gamma = v; break;
            case 'r': par.coef0 = v; break;
            case 'C': case 'c': par.C = v; break;
            case 'N': case 'n': par.nu = v; break;
            case 'v': folds = int(v); break;
            default: return 2;
        }
    }
    if (par.svm_type != C_SVC && par.svm_type != NU_SVC) return 2;
    std::vector<std::vector<svm_node>> rows(x.rows());
    std::vector<svm_node*> xp(x.rows());
    std::vector<double> yv(x.rows());
    for (Eigen::Index i = 0; i < x.rows(); ++i) {
        rows[i] = row_nodes(x, i);
        xp[i] = rows[i].data();
        yv[i] = y(i, 0);
    }
    g.trainY = yv;
    svm_problem prob{int(x.rows()), yv.data(), xp.data()};
    if (svm_check_parameter(&prob, &par)) return 3;
    if (folds >= 2) {
        std::vector<double> target(x.rows());
        svm_cross_validation(&prob, &par, folds, target.data());
        int hit = 0;
        for (Eigen::Index i = 0; i < x.rows(); ++i) hit += target[i] == yv[i];
        g.cvAccuracy = 100.0 * hit / double(x.rows());
    }
    svm_model* m = svm_train(&prob, &par);
    if (!m) return 4;
    StoredModel& s = g.model;
    s.m.param = par;
    s.m.nr_class = m->nr_class;
    s.m.l = m->l;
    s.p = int(x.cols());
    s.nodes.resize(size_t(m->l) * (s.p + 1));
    for (int i = 0; i < m->l; ++i) {  // dense copy of each support vector
        svm_node* d = &s.nodes[size_t(i) * (s.p + 1)];
        for (int j = 0; j < s.p; ++j) d[j] = svm_node{j + 1, 0};
        d[s.p] = svm_node{-1, 0};
        for (const svm_node* e = m->SV[i]; e->index != -1; ++e) d[e->index - 1].value = e->value;
    }
    const int K = m->nr_class, pairs = K * (K - 1) / 2;
    s.coef.assign(K - 1, std::vector<double>());
    for (int k = 0; k < K - 1; ++k) s.coef[k].assign(m->sv_coef[k], m->sv_coef[k] + m->l);
    s.rho.assign(m->rho, m->rho + pairs);
    s.label.assign(m->label, m->label + K);
    s.nSV.assign(m->nSV, m->nSV + K);
    s.link();
    svm_free_and_destroy_model(&m);
    g.hasModel = true;
    *numSVs = uint32_t(s.m.l);
    *numCls = uint32_t(K);
    return 0;
}

// model: support vectors x (p + nr_class - 1); meta: 9 x nr_class; prob: 3 x pairs; Ypred:
// samples x 1, the model's classes of X. accuracy (%): of the cross validation when the model was
// built with -v, else of the classes of X against the training labels; mse and rsq apply to
// regression (0 here).
CN_EXPORT uint32_t SVM_GetModel(TMatrix* X, TMatrix* model, TMatrix* meta, TMatrix* prob, TMatrix* Ypred,
                                float* accuracy, float* mse, float* rsq, uint32_t nPred) {
    if (!g.hasModel) return 1;
    const StoredModel& s = g.model;
    const int K = s.m.nr_class, L = s.m.l, pairs = K * (K - 1) / 2;
    if (int(nPred) != s.p) return 2;
    if (!cn::prepare(model, L, s.p + K - 1, 1, nullptr) || !cn::prepare(meta, 9, K, 1, nullptr) ||
        !cn::prepare(prob, 3, pairs, 1, nullptr))
        return 3;
    for (int i = 0; i < L; ++i) {
        for (int j = 0; j < s.p; ++j) cn::at(model, i, j) = float(s.sv[i][j].value);
        for (int k = 0; k < K - 1; ++k) cn::at(model, i, s.p + k) = float(s.coef[k][i]);
    }
    const double scalars[7] = {double(s.m.param.svm_type), double(s.m.param.kernel_type), double(s.m.param.degree),
                               s.m.param.gamma, s.m.param.coef0, double(K), double(L)};
    for (int r = 0; r < 7; ++r) cn::at(meta, r, 0) = float(scalars[r]);
    for (int k = 0; k < K; ++k) {
        cn::at(meta, 7, k) = float(s.label[k]);
        cn::at(meta, 8, k) = float(s.nSV[k]);
    }
    for (int q = 0; q < pairs; ++q) {
        cn::at(prob, 0, q) = float(s.rho[q]);
        cn::at(prob, 1, q) = s.probA.empty() ? 0.f : float(s.probA[q]);
        cn::at(prob, 2, q) = s.probB.empty() ? 0.f : float(s.probB[q]);
    }
    const Mat x = cn::read(X);
    int hit = 0;
    for (Eigen::Index i = 0; i < x.rows(); ++i) {
        const double v = predict_row(x, i);
        if (cn::rows(Ypred) == x.rows()) cn::at(Ypred, int(i), 0) = float(v);
        hit += size_t(x.rows()) == g.trainY.size() && v == g.trainY[i];
    }
    *accuracy = float(g.cvAccuracy >= 0 ? g.cvAccuracy : 100.0 * hit / double(x.rows()));
    *mse = 0;
    *rsq = 0;
    return 0;
}

// Classifies X into predY and counts the confusion matrix against actualY: rows the predicted
// class, columns the actual class, in the order of the model's labels.
CN_EXPORT int SVM_PredictCompare(TMatrix* X, TMatrix* actualY, TMatrix* predY) {
    if (!g.hasModel) return -1;
    const Mat x = cn::read(X), y = cn::read(actualY);
    if (y.rows() != x.rows() || cn::rows(predY) != x.rows()) return -1;
    const int K = g.model.m.nr_class;
    g.confusion = Mat::Zero(K, K);
    for (Eigen::Index i = 0; i < x.rows(); ++i) {
        const double v = predict_row(x, i);
        cn::at(predY, int(i), 0) = float(v);
        const int a = class_index(y(i, 0)), b = class_index(v);
        if (a >= 0 && b >= 0) g.confusion(b, a) += 1;
    }
    return 0;
}

CN_EXPORT int SVM_GetConfusion(TMatrix* conf) {
    if (g.confusion.size() == 0) return -1;
    return cn::write(conf, g.confusion) ? 0 : -1;
}

// Rebuilds a model from the three matrices SVM_GetModel wrote.
CN_EXPORT int SVM_SetModel(TMatrix* param, TMatrix* tSV, TMatrix* probs) {
    g = Session();
    const Mat meta = cn::read(param), sv = cn::read(tSV), pr = cn::read(probs);
    if (meta.rows() < 9) return -1;
    const int K = int(meta(5, 0)), L = int(meta(6, 0)), pairs = K * (K - 1) / 2;
    if (K < 2 || meta.cols() < K || sv.rows() != L || sv.cols() <= K - 1 || pr.rows() < 3 || pr.cols() < pairs) return -1;
    StoredModel& s = g.model;
    s.p = int(sv.cols()) - (K - 1);
    s.m.param.svm_type = int(meta(0, 0));
    s.m.param.kernel_type = int(meta(1, 0));
    s.m.param.degree = int(meta(2, 0));
    s.m.param.gamma = meta(3, 0);
    s.m.param.coef0 = meta(4, 0);
    s.m.nr_class = K;
    s.m.l = L;
    s.nodes.resize(size_t(L) * (s.p + 1));
    s.coef.assign(K - 1, std::vector<double>(L));
    for (int i = 0; i < L; ++i) {
        svm_node* d = &s.nodes[size_t(i) * (s.p + 1)];
        for (int j = 0; j < s.p; ++j) d[j] = svm_node{j + 1, sv(i, j)};
        d[s.p] = svm_node{-1, 0};
        for (int k = 0; k < K - 1; ++k) s.coef[k][i] = sv(i, s.p + k);
    }
    s.rho.assign(pairs, 0);
    for (int q = 0; q < pairs; ++q) s.rho[q] = pr(0, q);
    s.label.resize(K);
    s.nSV.resize(K);
    for (int k = 0; k < K; ++k) {
        s.label[k] = int(std::lround(meta(7, k)));
        s.nSV[k] = int(std::lround(meta(8, k)));
    }
    s.link();
    g.hasModel = true;
    return 0;
}

// X: samples x variables; Y: samples x 1, the class label of each sample.
CN_EXPORT int SVM_Predict(TMatrix* X, TMatrix* Y) {
    if (!g.hasModel) return -1;
    const Mat x = cn::read(X);
    if (x.cols() != g.model.p || cn::rows(Y) != x.rows()) return -1;
    for (Eigen::Index i = 0; i < x.rows(); ++i) cn::at(Y, int(i), 0) = float(predict_row(x, i));
    return 0;
}
