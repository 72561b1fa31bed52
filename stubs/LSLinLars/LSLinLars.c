/* Stands in for the maker's native least-squares linearity library LSLinLars.dll, which the least-square linearity
 * adjustment (LeastSquareActivity, part 002) calls; built as libLSLinLars.so, the name under which Mono finds it.
 * Written from the activity's three calls only:
 *   emxCreate_real_T(rows, cols)   a rows x cols array of doubles, laid out as the activity's emxArray_real_T;
 *   LSLinLarsMsg(win, modelFlag, wstd, xp0207, &status, msg, sz)
 *                                  fits the readings in win and gives the eight values the activity writes to the
 *                                  balance, a status (0 fitted), a message (sz = 1 x its length);
 *   emxDestroyArray_real_T(win)    frees an array.
 * The readings come in the order of the activity's jobs: for each of the n = modelFlag weights a zero reading and the
 * weight alone, then a zero, the 2n - 1 combinations its screen asks for (weights 1..k stacked for k = 1..n, then
 * weights k..n for k = 2..n) and a last zero: 4n + 1 readings. Each load is taken net of the zero readings around it
 * (their mean for a single weight, interpolated over the combination series). The fit is linear least squares of
 *   y = (sum of the masses of the weights on the pan) + a2 y^2 + ... + a(n+1) y^(n+1)
 * over the n + 2n - 1 net loads y, with the n masses and the n coefficients unknown (a linear term cannot be told
 * from the masses); the 2n values given are the masses, then a2 ... a(n+1). The status is 1 for a reading count that
 * does not fit modelFlag, 2 when the loads do not determine the unknowns, 3 when the residuals' standard deviation
 * exceeds three times the weighing standard deviation wstd (the values are still given), else 0. */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    double *data;
    int *size;
    int allocatedSize;
    int numDimensions;
    int canFreeData; /* the activity marshals its bool as four bytes */
} emxArray_real_T;

emxArray_real_T *emxCreate_real_T(int rows, int cols)
{
    emxArray_real_T *array = calloc(1, sizeof(emxArray_real_T));
    array->numDimensions = 2;
    array->size = malloc(2 * sizeof(int));
    array->size[0] = rows;
    array->size[1] = cols;
    array->allocatedSize = rows * cols;
    array->data = calloc(rows * cols > 0 ? rows * cols : 1, sizeof(double));
    array->canFreeData = 1;
    return array;
}

void emxDestroyArray_real_T(emxArray_real_T *array)
{
    if (array == NULL)
        return;
    if (array->canFreeData)
        free(array->data);
    free(array->size);
    free(array);
}

static void message(char *msg, int *sz, const char *text)
{
    /* The activity's message buffer holds 100 bytes. */
    int length = (int)strlen(text) < 99 ? (int)strlen(text) : 99;
    memcpy(msg, text, length);
    msg[length] = '\0';
    sz[0] = 1;
    sz[1] = length;
}

/* Solves the k x k system m x = v (m row-major) by elimination with partial pivoting; 0 when it is singular. */
static int solve(double *m, double *v, double *x, int k)
{
    for (int col = 0; col < k; col++) {
        int pivot = col;
        for (int row = col + 1; row < k; row++)
            if (fabs(m[row * k + col]) > fabs(m[pivot * k + col]))
                pivot = row;
        if (fabs(m[pivot * k + col]) < 1e-12)
            return 0;
        for (int j = 0; j < k; j++) {
            double t = m[col * k + j]; m[col * k + j] = m[pivot * k + j]; m[pivot * k + j] = t;
        }
        double t = v[col]; v[col] = v[pivot]; v[pivot] = t;
        for (int row = col + 1; row < k; row++) {
            double f = m[row * k + col] / m[col * k + col];
            for (int j = col; j < k; j++)
                m[row * k + j] -= f * m[col * k + j];
            v[row] -= f * v[col];
        }
    }
    for (int row = k - 1; row >= 0; row--) {
        double s = v[row];
        for (int j = row + 1; j < k; j++)
            s -= m[row * k + j] * x[j];
        x[row] = s / m[row * k + row];
    }
    return 1;
}

void LSLinLarsMsg(const emxArray_real_T *win, double modelFlag, double wstd, double *xp0207, double *status, char *msg, int *sz)
{
    int n = (int)modelFlag;
    int rows = win->size[0] * win->size[1];
    const double *r = win->data;
    char text[100];
    if (n < 1 || rows != 4 * n + 1) {
        snprintf(text, sizeof text, "%d readings do not fit the model of %d weights", rows, n);
        message(msg, sz, text);
        *status = 1;
        return;
    }

    int loads = 3 * n - 1, unknowns = 2 * n;
    double *y = malloc(loads * sizeof(double));
    double *on = calloc(loads * n, sizeof(double)); /* on[i * n + w]: weight w on the pan for load i */
    double ymax = 0;
    for (int w = 0; w < n; w++) {
        y[w] = r[2 * w + 1] - (r[2 * w] + r[2 * w + 2]) / 2;
        on[w * n + w] = 1;
    }
    for (int j = 0; j < 2 * n - 1; j++) {
        double zero = r[2 * n] + (r[4 * n] - r[2 * n]) * (j + 1) / (2 * n);
        y[n + j] = r[2 * n + 1 + j] - zero;
        for (int w = j < n ? 0 : j - n + 1; w <= (j < n ? j : n - 1); w++)
            on[(n + j) * n + w] = 1;
    }
    for (int i = 0; i < loads; i++)
        ymax = fabs(y[i]) > ymax ? fabs(y[i]) : ymax;

    /* The design matrix, with the powers of y scaled by the largest load for the elimination's sake. */
    double *a = malloc(loads * unknowns * sizeof(double));
    for (int i = 0; i < loads; i++)
        for (int k = 0; k < unknowns; k++)
            a[i * unknowns + k] = k < n ? on[i * n + k] : pow(y[i] / (ymax > 0 ? ymax : 1), k - n + 2);
    double *m = calloc(unknowns * unknowns, sizeof(double));
    double *v = calloc(unknowns, sizeof(double));
    double *x = calloc(unknowns, sizeof(double));
    for (int i = 0; i < loads; i++)
        for (int k = 0; k < unknowns; k++) {
            v[k] += a[i * unknowns + k] * y[i];
            for (int j = 0; j < unknowns; j++)
                m[k * unknowns + j] += a[i * unknowns + k] * a[i * unknowns + j];
        }

    if (!solve(m, v, x, unknowns)) {
        message(msg, sz, "The loads do not determine the masses and the coefficients");
        *status = 2;
    } else {
        double squares = 0;
        for (int i = 0; i < loads; i++) {
            double e = y[i];
            for (int k = 0; k < unknowns; k++)
                e -= a[i * unknowns + k] * x[k];
            squares += e * e;
        }
        double s = loads > unknowns ? sqrt(squares / (loads - unknowns)) : 0;
        for (int k = 0; k < unknowns; k++)
            xp0207[k] = k < n ? x[k] : x[k] / pow(ymax > 0 ? ymax : 1, k - n + 2);
        *status = s > 3 * wstd ? 3 : 0;
        snprintf(text, sizeof text, "%d loads fitted, residual standard deviation %g", loads, s);
        message(msg, sz, text);
    }
    free(y); free(on); free(a); free(m); free(v); free(x);
}
