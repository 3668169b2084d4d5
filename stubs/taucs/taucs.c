/* Stand-in for taucs.dll, the native sparse Cholesky solver that the segmenters import and that no
 * registry serves. It keeps the three entry points that they call and hands the factorization and
 * the solves on to CHOLMOD (SuiteSparse). Built to libtaucs.so, which Mono finds for "taucs.dll". */
#include <stdlib.h>
#include <string.h>
#include <cholmod.h>

typedef struct {
    cholmod_common common;
    cholmod_factor *factor;
    int n;
} Solver;

/* Factors the symmetric positive definite n by n matrix given in compressed columns (colIndex holds
 * n + 1 column starts; only the lower triangle is read). The arrays are copied, since the caller
 * pins them only during this call. Returns NULL when the factorization fails. */
void *CreaterCholeskySolver(int n, int nnz, int *rowIndex, int *colIndex, double *value)
{
    Solver *s = malloc(sizeof(Solver));
    cholmod_sparse *A;
    if (s == NULL)
        return NULL;
    cholmod_start(&s->common);
    s->n = n;
    s->factor = NULL;
    A = cholmod_allocate_sparse(n, n, nnz, 1, 1, -1, CHOLMOD_REAL, &s->common);
    if (A != NULL) {
        memcpy(A->p, colIndex, (n + 1) * sizeof(int));
        memcpy(A->i, rowIndex, nnz * sizeof(int));
        memcpy(A->x, value, nnz * sizeof(double));
        s->factor = cholmod_analyze(A, &s->common);
        if (s->factor != NULL)
            cholmod_factorize(A, s->factor, &s->common);
        cholmod_free_sparse(&A, &s->common);
    }
    if (s->factor == NULL || s->common.status != CHOLMOD_OK || s->factor->minor < (size_t)n) {
        if (s->factor != NULL)
            cholmod_free_factor(&s->factor, &s->common);
        cholmod_finish(&s->common);
        free(s);
        return NULL;
    }
    return s;
}

/* Writes into x the solution of A x = b. */
int Solve(void *solver, double *x, double *b)
{
    Solver *s = solver;
    cholmod_dense *B = cholmod_allocate_dense(s->n, 1, s->n, CHOLMOD_REAL, &s->common);
    cholmod_dense *X;
    if (B == NULL)
        return -1;
    memcpy(B->x, b, s->n * sizeof(double));
    X = cholmod_solve(CHOLMOD_A, s->factor, B, &s->common);
    cholmod_free_dense(&B, &s->common);
    if (X == NULL)
        return -1;
    memcpy(x, X->x, s->n * sizeof(double));
    cholmod_free_dense(&X, &s->common);
    return 0;
}

int FreeSolver(void *solver)
{
    Solver *s = solver;
    cholmod_free_factor(&s->factor, &s->common);
    cholmod_finish(&s->common);
    free(s);
    return 0;
}
