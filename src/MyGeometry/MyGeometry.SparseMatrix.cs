using System;
using System.Collections.Generic;

namespace MyGeometry
{
    /// <summary>
    /// A sparse matrix built row by row; rows can be appended after construction.
    /// </summary>
    public class SparseMatrix
    {
        public class Element
        {
            public int Column;
            public double Value;
        }

        private List<List<Element>> rows = new List<List<Element>>();

        public SparseMatrix(int m, int n)
        {
            this.ColumnSize = n;
            for (int i = 0; i < m; i++)
                this.AddRow();
        }
        public int RowSize { get { return rows.Count; } }
        public int ColumnSize { get; private set; }
        public List<Element> Row(int i)
        {
            return rows[i];
        }
        public void AddRow()
        {
            rows.Add(new List<Element>());
        }
        public void AddElement(int i, int j, double value)
        {
            rows[i].Add(new Element { Column = j, Value = value });
        }
        /// <summary>
        /// Adds value to entry (i, j), making the entry when it is absent.
        /// </summary>
        public void AddValueTo(int i, int j, double value)
        {
            Element e = rows[i].Find(x => x.Column == j);
            if (e == null)
                this.AddElement(i, j, value);
            else
                e.Value += value;
        }
        /// <summary>
        /// Orders each row's entries by column.
        /// </summary>
        public void SortElement()
        {
            foreach (List<Element> row in rows)
                row.Sort((a, b) => a.Column.CompareTo(b.Column));
        }
    }

    /// <summary>
    /// Compressed column storage: the entries of column j are RowIndex and Values from ColIndex[j]
    /// up to ColIndex[j + 1], in increasing row order.
    /// </summary>
    public class CCSMatrix
    {
        public int RowSize { get; private set; }
        public int ColumnSize { get; private set; }
        public int[] RowIndex { get; private set; }
        public int[] ColIndex { get; private set; }
        public double[] Values { get; private set; }
        public int NumNonZero { get { return Values.Length; } }

        private CCSMatrix(int m, int n, int[] rowIndex, int[] colIndex, double[] values)
        {
            this.RowSize = m;
            this.ColumnSize = n;
            this.RowIndex = rowIndex;
            this.ColIndex = colIndex;
            this.Values = values;
        }

        public CCSMatrix(SparseMatrix A)
        {
            this.RowSize = A.RowSize;
            this.ColumnSize = A.ColumnSize;
            this.ColIndex = new int[ColumnSize + 1];
            for (int i = 0; i < RowSize; i++)
                foreach (SparseMatrix.Element e in A.Row(i))
                    ColIndex[e.Column + 1]++;
            for (int j = 0; j < ColumnSize; j++)
                ColIndex[j + 1] += ColIndex[j];
            this.RowIndex = new int[ColIndex[ColumnSize]];
            this.Values = new double[ColIndex[ColumnSize]];
            int[] next = (int[])ColIndex.Clone();
            // Rows are visited in order, so each column's entries come out sorted by row.
            for (int i = 0; i < RowSize; i++)
            {
                foreach (SparseMatrix.Element e in A.Row(i))
                {
                    int k = next[e.Column]++;
                    RowIndex[k] = i;
                    Values[k] = e.Value;
                }
            }
        }

        /// <summary>
        /// Returns AᵀA, ColumnSize square. Column j of it is the sum, over the entries a_rj of
        /// column j, of a_rj times row r of A.
        /// </summary>
        public CCSMatrix MultiplyATA()
        {
            int n = ColumnSize;
            // Row-wise copy of A (the columns of Aᵀ).
            int[] rowStart = new int[RowSize + 1];
            foreach (int r in RowIndex)
                rowStart[r + 1]++;
            for (int r = 0; r < RowSize; r++)
                rowStart[r + 1] += rowStart[r];
            int[] rowCol = new int[NumNonZero];
            double[] rowVal = new double[NumNonZero];
            int[] next = (int[])rowStart.Clone();
            for (int j = 0; j < n; j++)
            {
                for (int k = ColIndex[j]; k < ColIndex[j + 1]; k++)
                {
                    int p = next[RowIndex[k]]++;
                    rowCol[p] = j;
                    rowVal[p] = Values[k];
                }
            }

            List<int> rowIndex = new List<int>();
            List<double> values = new List<double>();
            int[] colIndex = new int[n + 1];
            double[] sum = new double[n];
            bool[] used = new bool[n];
            List<int> pattern = new List<int>();
            for (int j = 0; j < n; j++)
            {
                pattern.Clear();
                for (int k = ColIndex[j]; k < ColIndex[j + 1]; k++)
                {
                    int r = RowIndex[k];
                    for (int p = rowStart[r]; p < rowStart[r + 1]; p++)
                    {
                        int i = rowCol[p];
                        if (!used[i])
                        {
                            used[i] = true;
                            pattern.Add(i);
                        }
                        sum[i] += Values[k] * rowVal[p];
                    }
                }
                pattern.Sort();
                foreach (int i in pattern)
                {
                    rowIndex.Add(i);
                    values.Add(sum[i]);
                    sum[i] = 0;
                    used[i] = false;
                }
                colIndex[j + 1] = rowIndex.Count;
            }
            return new CCSMatrix(n, n, rowIndex.ToArray(), colIndex, values.ToArray());
        }

        /// <summary>
        /// Writes Aᵀb into x (b has RowSize entries, x ColumnSize).
        /// </summary>
        public void PreMultiply(double[] b, double[] x)
        {
            for (int j = 0; j < ColumnSize; j++)
            {
                double s = 0;
                for (int k = ColIndex[j]; k < ColIndex[j + 1]; k++)
                    s += Values[k] * b[RowIndex[k]];
                x[j] = s;
            }
        }
    }
}
