/*
 * Orders 2-D points for drawing as an outline. The point with the largest x (ties broken by the
 * larger y) becomes the pivot. Every other point is ranked by the arctangent of its slope to the
 * pivot, and the points are written out in that order. A separate helper scales coordinates. Both
 * public methods allocate a new output array through the ref parameter, so whatever the caller
 * passed in is replaced rather than filled.
 */
using System;

namespace CyveNo.Sdk
{
    public class ClosedPolygon
    {
        /// <summary>
        /// Per-point record holding the input position and the angle key used for sorting.
        /// </summary>
        private struct coordinate
        {
            public Double x;
            public Double y;
            public Int32 index;
            public Double arctanc;

        };
        private const Double PI = 3.141592653589793;
        private const Int32 COORDINATES_2D = 2;

        // sort to get a 凸多边形
        static coordinate[] bubbleSort(coordinate[] arr, Int32 size)
        {
            Int32 isSwap = 0;
            for (Int32 i = 0; i < size - 1; i++)
            {
                for (Int32 j = 0; j < (size - 1 - i); j++)
                {
                    coordinate prev = arr[j];
                    coordinate next = arr[j + 1];
                    // Ascending by angle, so the pivot's key, which is below every arctangent,
                    // stays first.
                    if (prev.arctanc > next.arctanc)
                    {
                        coordinate temp = arr[j];
                        arr[j] = arr[j + 1];
                        arr[j + 1] = temp;
                        isSwap = 1;
                    }
                }
                if (isSwap == 0)
                {
                    break;
                }
            }

            for (Int32 i = 0; i < arr.Length; i++)
            {
                Console.WriteLine(arr[i]);
            }

            return arr;
        }
        /// <summary>
        /// Multiplies x and y by one factor, so (1, 2) with 3 gives (3, 6); src must hold at least
        /// coordinates_count rows.
        /// </summary>
        public static void coordinate_multiply(Double[,] src_coordinates, ref Double[,] des_coordinates, 
            Int32 coordinates_count, Double mulitple)
        {
            // copy src to des
            des_coordinates = new Double[coordinates_count, COORDINATES_2D];
            for (Int32 i = 0; i < coordinates_count; i++)
            {
                for (Int32 j = 0; j < COORDINATES_2D; j++)
                {
                    des_coordinates[i, j] = src_coordinates[i, j] * mulitple;
                }
            }
        }
        // get one convex polygon 
        public static void closed_polygon_construct(Double[,] src_coordinates, ref Double[,] des_coordinates, Int32 coordinates_count)
        {
            coordinate origin = new coordinate();
            coordinate[] unsortArr;
            unsortArr = new coordinate[coordinates_count];
            // copy src to des
            des_coordinates = new Double[coordinates_count, COORDINATES_2D];

            // find the point with max x 
            origin.x = src_coordinates[0, 0];
            origin.y = src_coordinates[0, 1];
            origin.index = 0;
            for (Int32 i = 1; i < coordinates_count; i++)
            {
                if (origin.x < src_coordinates[i, 0])
                {
                    origin.x = src_coordinates[i, 0];
                    origin.y = src_coordinates[i, 1];
                    origin.index = i;
                }
                // Breaks ties on x in favour of the larger y: (5, 0) followed by (5, 3) picks (5,
                // 3).
                if (origin.x == src_coordinates[i, 0])
                {
                    if (origin.y < src_coordinates[i, 1])
                    {
                        origin.x = src_coordinates[i, 0];
                        origin.y = src_coordinates[i, 1];
                        origin.index = i;
                    }
                }
            }
            Console.WriteLine(String.Format("the origin index = {0}, x = {1}, y = {2}",
                origin.index, origin.x, origin.y));

            // compare to origin
            for (Int32 i = 0; i < coordinates_count; i++)
            {
               coordinate temp = new coordinate();

                temp.x = src_coordinates[i, 0];
                temp.y = src_coordinates[i, 1];
                temp.index = i;
                if (i == origin.index)
                {
                    // Math.Atan returns values strictly between -π/2 and π/2, so -π/2 - 1 places
                    // the pivot ahead of all points.
                    temp.arctanc = -PI / 2 - 1;
                    unsortArr[i] = temp;
                    continue;
                }
                // assume no verticle
                temp.arctanc = Math.Atan((origin.y - temp.y) / (origin.x - temp.x));
                 // treat PI/2 as y
                if (temp.arctanc == PI / 2)
                {
                    // Points sharing the pivot's x lie below it, so the division yields +infinity
                    // and Atan gives π/2; adding y separates several such points.
                    temp.arctanc += temp.y;
                }
                // Example with pivot (5, 0): (1, 4) gives atan(-1) = -π/4 and (1, -4) gives π/4,
                // so the order is pivot, (1, 4), (1, -4).
                unsortArr[i] = temp;
            }
            // sort by arctanc
            unsortArr = bubbleSort(unsortArr, coordinates_count);
            // to 2 array
            for(Int32 i = 0; i < coordinates_count; i++)
            {
                coordinate temp = new coordinate();

                // Only x and y are copied out; the index and angle key are dropped.
                temp = unsortArr[i];
                des_coordinates[i, 0] = temp.x;
                des_coordinates[i, 1] = temp.y;
            }
        }
    }
}
