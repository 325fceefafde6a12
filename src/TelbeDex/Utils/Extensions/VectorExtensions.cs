/*
 * Grid and vector helpers for tile coordinates in Vector2Int, with y increasing upward. They
 * convert between Direction, Orientation and vectors, compute Manhattan distance and list
 * neighbouring cells in fixed orders. They also check whether a cell lies inside a 2D array, and
 * round or ceil vector components. Each index helper returns a new array of offsets from the given
 * cell without checking bounds, so callers combine them with IsValidIndexOf or AcceptsIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Utils.Extensions {
    public static class VectorExtensions {

        // Direction
        public static Vector2Int UnitVector(this Direction direction) => direction switch {
            Direction.Left => Vector2Int.left,
            Direction.Right => Vector2Int.right,
            Direction.Up => Vector2Int.up,
            Direction.Down => Vector2Int.down,
            _ => throw new NotImplementedException(),
        };

        // Tile distance
        public static int TileDistanceTo(this Vector2Int me, Vector2Int other) 
            => Math.Abs(me.x - other.x) + Math.Abs(me.y - other.y);

        // Unit vectors
        public static Direction? GetDirection(this Vector2 vec) {
            // The axis with the larger magnitude decides the direction, and its sign picks the
            // side: (3,-5) gives Down and (-4,1) gives Left.
            var x = Mathf.Abs(vec.x);
            var y = Mathf.Abs(vec.y);
            if (x > y)
                return vec.x > 0 ? Direction.Right : Direction.Left;
            else if (x < y)
                return vec.y > 0 ? Direction.Up : Direction.Down;
            // Equal magnitudes, including the zero vector and exact diagonals such as (2,2), have
            // no dominant axis and give null.
            return null;
        }

        /// <summary>
        /// A null from GetDirection passes through, so ties and zero vectors also give a null
        /// orientation.
        /// </summary>
        public static Orientation? GetOrientation(this Vector2 vec) => GetOrientation(GetDirection(vec));

        public static Orientation? GetOrientation(this Direction? direction) {
            // Checked first so a missing direction returns null instead of falling to the throwing
            // default arm of the switch.
            if (direction is null) return null;

            return direction switch {
                Direction.Left => Orientation.Horizontal,
                Direction.Right => Orientation.Horizontal,
                Direction.Up => Orientation.Vertical,
                Direction.Down => Orientation.Vertical,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Centres of the four quadrants of a rectangle with its corner at the origin, starting
        /// top-right and moving clockwise with y up. For example, size (4,2) gives (3,1.5),
        /// (3,0.5), (1,0.5), (1,1.5).
        /// </summary>
        public static Vector2[] QuadrantCentersOfSquareClockwise(Vector2 size) => new Vector2[] {
            new Vector2(size.x*0.75f, size.y*0.75f),
            new Vector2(size.x*0.75f, size.y*0.25f),
            new Vector2(size.x*0.25f, size.y*0.25f),
            new Vector2(size.x*0.25f, size.y*0.75f)
        };

        // Utilities
        public static IEnumerable<Vector2Int> IndicesForDownLeftSquare(this Vector2Int vector, AngleOrientation orientation=AngleOrientation.Clockwise) => orientation switch {
            AngleOrientation.Clockwise => GetClockwiseDownLeftSquare(vector),
            AngleOrientation.CounterClockwise => GetCounterClockwiseDownLeftSquare(vector),
            _ => throw new NotImplementedException(),
        };

        /// <summary>
        /// The given cell is the top-right corner of a 2x2 block extending down and left. From
        /// (5,5) the clockwise order is (5,5), (5,4), (4,4), (4,5).
        /// </summary>
        private static IEnumerable<Vector2Int> GetClockwiseDownLeftSquare(this Vector2Int vector) => new Vector2Int[] {
            vector,
            vector+Vector2Int.down,
            vector+Vector2Int.left+Vector2Int.down,
            vector+Vector2Int.left,
        };

        /// <summary>
        /// Same block in reverse winding: from (5,5) it gives (5,5), (4,5), (4,4), (5,4).
        /// </summary>
        private static IEnumerable<Vector2Int> GetCounterClockwiseDownLeftSquare(this Vector2Int vector) => new Vector2Int[] {
            vector,
            vector+Vector2Int.left,
            vector+Vector2Int.left+Vector2Int.down,
            vector+Vector2Int.down,
        };

        /// <summary>
        /// The given cell is the bottom-left corner of a 2x2 block extending up and right; any
        /// orientation other than the two handled values throws.
        /// </summary>
        public static IEnumerable<Vector2Int> IndicesForUpRightSquare(this Vector2Int vector, AngleOrientation orientation=AngleOrientation.Clockwise) => orientation switch {
            AngleOrientation.Clockwise => GetClockwiseUpRightSquare(vector),
            AngleOrientation.CounterClockwise => GetCounterClockwiseUpRightSquare(vector),
            _ => throw new NotImplementedException(),
        };

        /// <summary>
        /// From (5,5): (5,5), (5,6), (6,6), (6,5).
        /// </summary>
        private static IEnumerable<Vector2Int> GetClockwiseUpRightSquare(this Vector2Int vector) => new Vector2Int[] {
            vector,
            vector+Vector2Int.up,
            vector+Vector2Int.right+Vector2Int.up,
            vector+Vector2Int.right,
        };

        /// <summary>
        /// From (5,5): (5,5), (6,5), (6,6), (5,6).
        /// </summary>
        private static IEnumerable<Vector2Int> GetCounterClockwiseUpRightSquare(this Vector2Int vector) => new Vector2Int[] {
            vector,
            vector+Vector2Int.right ,
            vector+Vector2Int.right+Vector2Int.up,
            vector+Vector2Int.up,
        };

        // Index enumerables
        public static IEnumerable<Vector2Int> NeighboursIndices(this Vector2Int vector) => new Vector2Int[] {
            vector + Vector2Int.up,
            vector + Vector2Int.down,
            vector + Vector2Int.left,
            vector + Vector2Int.right
        };

        /// <summary>
        /// Two of the four neighbours; enumerating these from every cell visits each orthogonally
        /// adjacent pair exactly once.
        /// </summary>
        public static IEnumerable<Vector2Int> DownAndRightNeighbourIndices(this Vector2Int vector) => new Vector2Int[] {
            vector + Vector2Int.down,
            vector + Vector2Int.right
        };


        /// <summary>
        /// The three cells of the row above, left to right: from (5,5) they are (4,6), (5,6),
        /// (6,6).
        /// </summary>
        public static IEnumerable<Vector2Int> IndicesOverClockwise(this Vector2Int vector) => new Vector2Int[] {
            vector + Vector2Int.left + Vector2Int.up,
            vector + Vector2Int.up,
            vector + Vector2Int.right + Vector2Int.up
        };

        /// <summary>
        /// Same three cells as IndicesOverClockwise, but the cell straight above comes first, then
        /// upper-left, then upper-right.
        /// </summary>
        public static IEnumerable<Vector2Int> IndicesOverClimbingOrder(this Vector2Int vector) => new Vector2Int[] {
            // Climb order is barely different from vertical/uneven
            vector + Vector2Int.up,
            vector + Vector2Int.left + Vector2Int.up,
            vector + Vector2Int.right + Vector2Int.up
        };

        /// <summary>
        /// The two neighbours with a larger coordinate. As with DownAndRightNeighbourIndices, using
        /// these from every cell covers each adjacent pair once.
        /// </summary>
        public static IEnumerable<Vector2Int> BiggerNeighbours(this Vector2Int vector) => new Vector2Int[] {
            vector + Vector2Int.up,
            vector + Vector2Int.right,
        };

        /// <summary>
        /// The row below, right to left, continuing the clockwise sweep of IndicesOverClockwise:
        /// from (5,5) they are (6,4), (5,4), (4,4).
        /// </summary>
        public static IEnumerable<Vector2Int> IndicesUnderClockwise(this Vector2Int vector) => new Vector2Int[] {
            vector + Vector2Int.right + Vector2Int.down,
            vector + Vector2Int.down,
            vector + Vector2Int.left + Vector2Int.down
        };

        /// <summary>
        /// Straight below first, then lower-right, then lower-left.
        /// </summary>
        public static IEnumerable<Vector2Int> IndicesUnderFallingOrder(this Vector2Int vector) => new Vector2Int[] {
            // Falling order is barely different from vertical/uneven
            vector + Vector2Int.down,
            vector + Vector2Int.right + Vector2Int.down,
            vector + Vector2Int.left + Vector2Int.down
        };
        #region Index matching
        public static bool AcceptsIndex<T>(this T[,] matrix, int x, int y) {
            // Packs the coordinates into a vector so both AcceptsIndex overloads share the check
            // in IsValidIndexOf.
            return new Vector2Int(x, y).IsValidIndexOf(matrix);
        }

        public static bool AcceptsIndex<T>(this T[,] matrix, Vector2Int vec) {
            return vec.IsValidIndexOf(matrix);
        }

        public static bool IsValidIndexOf<T>(this Vector2Int vector, T[,] matrix) {
            // Lower bounds are inclusive at 0 and upper bounds exclusive at GetX() and GetY(). If
            // those give 3 and 2, then (2,1) is valid, while (3,0) and (0,-1) are not.
            return vector.x >= 0 && vector.y >= 0 && vector.x < matrix.GetX() && vector.y < matrix.GetY();
        }
        #endregion

        public static Vector2 Ceil(this Vector2 vec) {
            // Rounds each component toward positive infinity: (1.2, -1.8) gives (2, -1).
            return new Vector2(Mathf.Ceil(vec.x), Mathf.Ceil(vec.y));
        }

        public static Vector2 Round(this Vector2 vec) {
            // Mathf.Round sends values ending in .5 to the nearest even number, so (2.5, 3.5)
            // gives (2, 4).
            return new Vector2(Mathf.Round(vec.x), Mathf.Round(vec.y));
        }

        public static Vector2Int RoundToInt(this Vector2 vec) {
            // Same even rounding for halves as Round, returned as integers: (2.5, -0.4) gives (2,
            // 0).
            return new Vector2Int(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.y));
        }

        public static Vector3 Round(this Vector3 vec) {
            // Per-component rounding of all three axes, with halves going to the even number.
            return new Vector3(Mathf.Round(vec.x), Mathf.Round(vec.y), Mathf.Round(vec.z));
        }

        public static Vector3Int RoundToInt(this Vector3 vec) {
            // Integer version of the three-axis Round, with the same handling of halves.
            return new Vector3Int(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.y), Mathf.RoundToInt(vec.z));
        }


    }
}
