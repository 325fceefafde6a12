/*
 * Extension helpers for random picks, shuffles and two-dimensional arrays, with the first
 * dimension treated as x (columns) and the second as y (rows). Row and column reads are built on
 * GetRange, which uses ElementAt so that out-of-bounds cells come back as default instead of
 * throwing. Whole-matrix walks go through the Action-based Foreach, which visits x in the outer
 * loop and y in the inner one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Obbera.TelbeDex.Utils.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Copies the sequence into an array so the picked index can be bounded by a known length.
		/// </summary>
		public static T RandomItem<T>(this IEnumerable<T> options)
		{
			return RandomItem(options.ToArray());
		}

		/// <summary>
		/// Random.Range with int arguments excludes the max, so the index stays in [0, Length). An
		/// empty array gets index 0 and throws.
		/// </summary>
		public static T RandomItem<T>(this T[] options)
		{
			return options[UnityEngine.Random.Range(0, options.Length)];
			// max is exclusive
		}

		/// <summary>
		/// Returns x in [0, GetX) and y in [0, GetY), each drawn separately.
		/// </summary>
		public static Vector2Int RandomIndex<T>(this T[,] me)
		{
			return new Vector2Int(UnityEngine.Random.Range(0, GetX(me)), UnityEngine.Random.Range(0, GetY(me)));
		}

		/// <summary>
		/// Pairs each element with the element at the same position in a shuffled copy, giving a
		/// random permutation map. A repeated element makes Dictionary.Add throw.
		/// </summary>
		public static Dictionary<T, T> GetReassignment<T>(this T[] options)
		{
			T[] shuffled = options.Shuffled();
			Dictionary<T, T> reassignment = new Dictionary<T, T>(options.Length);

			for (int i = 0; i < options.Length; i++)
			{
				reassignment.Add(options[i], shuffled[i]);
			}

			return reassignment;
		}

		/// <summary>
		/// Fisher-Yates shuffle on a copy, so the caller's array is left unchanged. For length 3: n
		/// becomes 2 and k is drawn from 0..2, then n becomes 1 and k is drawn from 0..1.
		/// </summary>
		public static T[] Shuffled<T>(this T[] me)
		{
			int n = me.Length;
			T[] array = new T[n];
			me.CopyTo(array, 0);

			while (n > 1)
			{
				n--;
				int k = UnityEngine.Random.Range(0, n + 1);
				array.Switch(n, k);
			}

			return array;
		}

		public static void Switch<T>(this T[] me, int i, int j)
		{
			T temp = me[i];
			me[i] = me[j];
			me[j] = temp;
		}

		public static IEnumerable<T> AllByColumn<T>(this T[,] matrix)
		{
			List<T> list = new List<T>();

			foreach (var col in matrix.AllColumns())
				list.AddRange(col);

			return list;
		}

		public static IEnumerable<IEnumerable<T>> AllColumns<T>(this T[,] matrix)
		{
			List<IEnumerable<T>> allCols = new List<IEnumerable<T>>();

			for (int x = 0; x < matrix.GetX(); x++)
				allCols.Add(matrix.GetCol(x));

			return allCols;
		}

		/// <summary>
		/// Starts at (index, 0) and takes GetY cells stepping in Direction.Up.
		/// </summary>
		public static IEnumerable<T> GetCol<T>(this T[,] matrix, int index)
		{
			return matrix.GetRange(new Vector2Int(index, 0), Direction.Up, matrix.GetY());
		}

		public static IEnumerable<T> AllByRow<T>(this T[,] matrix)
		{
			List<T> list = new List<T>();

			foreach (var row in matrix.AllRows())
				list.AddRange(row);

			return list;
		}

		public static IEnumerable<IEnumerable<T>> AllRows<T>(this T[,] matrix)
		{
			List<IEnumerable<T>> allRows = new List<IEnumerable<T>>();

			for (int y = 0; y < matrix.GetY(); y++)
				allRows.Add(matrix.GetRow(y));

			return allRows;
		}

		public static IEnumerable<T> GetRow<T>(this T[,] matrix, int index)
		{
			return matrix.GetRange(new Vector2Int(0, index), Direction.Right, matrix.GetX());
		}

		/// <summary>
		/// Takes exactly size cells. Steps past the edge read through ElementAt and add default
		/// values instead of throwing.
		/// </summary>
		public static IEnumerable<T> GetRange<T>(this T[,] matrix, Vector2Int startIndex, Direction direction, int size)
		{
			List<T> range = new List<T>();

			Vector2Int stepPerIter = VectorExtensions.UnitVector(direction);
			for (int i = 0; i <= size - 1; i++)
			{
				range.Add(matrix.ElementAt(startIndex + stepPerIter * i));
			}

			return range;
		}

		public static IEnumerable<T> GetRangeToEnd<T>(this T[,] matrix, Vector2Int startIndex, Direction direction)
		{
			List<T> range = new List<T>();

			Vector2Int stepPerIter = VectorExtensions.UnitVector(direction);
			// Stops at the first index AcceptsIndex rejects, so the length depends on the start
			// and direction.
			for (Vector2Int i = startIndex; matrix.AcceptsIndex(i); i += stepPerIter)
			{
				range.Add(matrix[i.x, i.y]);
			}

			return range;
		}

		public static int GetDistanceToBorder<T>(this T[,] matrix, Vector2Int startIndex, Direction direction)
        {
            switch (direction)
            {
				case Direction.Left:
					return startIndex.x;
				case Direction.Right:
					// Width 5, x 2: Left gives 2, Right gives 3.
					return matrix.GetX() - startIndex.x;
				case Direction.Up:
					return startIndex.y;
				case Direction.Down:
					return matrix.GetY() - startIndex.y;
				default:
					throw new NotImplementedException();
			}
        }

		public static MatrixAxis GetAxis(this Direction direction)
        {
			switch (direction)
			{
				case Direction.Left:
					return MatrixAxis.X;
				case Direction.Right:
					return MatrixAxis.X;
				case Direction.Up:
					return MatrixAxis.Y;
				case Direction.Down:
					return MatrixAxis.Y;
				default:
					throw new NotImplementedException();
			}
		}

		public static T ElementAt<T>(this T[,] matrix, Vector2Int index)
        {
			// Any negative or too-large coordinate returns default, e.g. null or 0.
			if (index.x < matrix.GetLength(0) && index.y < matrix.GetLength(1) && index.x > -1 && index.y > -1)
				return matrix[index.x, index.y];

			return default;
        }

		public static int GetX<T>(this T[,] matrix)
		{
			return matrix.GetLength(0);
		}

		public static int GetY<T>(this T[,] matrix)
		{
			return matrix.GetLength(1);
		}

		/// <summary>
		/// Hands over only indices; the overloads below read matrix[x, y] themselves.
		/// </summary>
		public static void Foreach<T>(this T[,] matrix, Action<int, int> action)
        {
            for (int x = 0; x < matrix.GetLength(0); x++)
            {
                for (int y = 0; y < matrix.GetLength(1); y++)
                {
					action.Invoke(x, y);
                }
            }
		}

		public static void Foreach<T>(this T[,] matrix, Action<T> action)
		{
			Foreach(matrix, (x, y) => action.Invoke(matrix[x, y]));
		}

		public static void Foreach<T>(this T[,] matrix, Action<T, int, int> action)
		{
			Foreach(matrix, (x, y) => action.Invoke(matrix[x, y], x, y));
		}
	}

}
