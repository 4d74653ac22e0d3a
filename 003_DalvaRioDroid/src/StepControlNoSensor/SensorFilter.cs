/*
 * Static vector arithmetic on float arrays for the accelerometer step detector. The sum, length
 * and unit-vector helpers accept arrays of any length. The cross and dot products read exactly
 * indices 0 to 2, so they need at least three elements.
 */
using System;
namespace DalvaRio.Droid.StepControlNoSensor
{
    public class SensorFilter
    {
        public static float sum(float[] array)
        {
            float retval = 0;
            for (int i = 0; i < array.Length; i++)
            {
                retval += array[i];
            }
            return retval;
        }

        public static float[] cross(float[] arrayA, float[] arrayB)
        {
            float[] retArray = new float[3];
            retArray[0] = arrayA[1] * arrayB[2] - arrayA[2] * arrayB[1];
            retArray[1] = arrayA[2] * arrayB[0] - arrayA[0] * arrayB[2];
            retArray[2] = arrayA[0] * arrayB[1] - arrayA[1] * arrayB[0];
            return retArray;
        }

        /// <summary>
        /// Euclidean length: the square root of the sum of squares. An empty array gives 0.
        /// </summary>
        public static float norma(float[] array)
        {
            float retval = 0;
            for (int i = 0; i < array.Length; i++)
            {
                retval += array[i] * array[i];
            }
            return (float)Math.Sqrt(retval);
        }

        public static float dot(float[] a, float[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        /// <summary>
        /// A zero vector makes norm 0, and 0/0 in float arithmetic gives NaN entries rather than an
        /// exception.
        /// </summary>
        public static float[] normalize(float[] a)
        {
            float[] retval = new float[a.Length];
            float norm = norma(a);
            for (int i = 0; i < a.Length; i++)
            {
                retval[i] = a[i] / norm;
            }
            return retval;

        }
    }
}
