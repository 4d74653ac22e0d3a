/*
 * Detects steps from raw accelerometer samples. Each sample goes into a 50-slot ring per axis, and
 * the averages of those rings estimate the gravity direction. The sample's component along that
 * direction, minus the gravity magnitude, goes into a 15-slot ring, and the sum of that ring
 * serves as a velocity estimate. A step is reported to the listener when that sum rises through 20
 * and at least 0.4 s of event time has passed since the last reported step.
 */
using System;


namespace DalvaRio.Droid.StepControlNoSensor
{
    public class StepDetector
    {
        private static readonly int ACCEL_RING_SIZE = 50;
        private static readonly int VEL_RING_SIZE = 15;

        // change this threshold according to your sensitivity preferences
        private static readonly float STEP_THRESHOLD = 20f;

        /// <summary>
        /// Compared against SensorEvent timestamps, which are in nanoseconds.
        /// </summary>
        private static readonly int STEP_DELAY_NS = 400000000;

        private int accelRingCounter = 0;
        private float[] accelRingX = new float[ACCEL_RING_SIZE];
        private float[] accelRingY = new float[ACCEL_RING_SIZE];
        private float[] accelRingZ = new float[ACCEL_RING_SIZE];
        private int velRingCounter = 0;
        private float[] velRing = new float[VEL_RING_SIZE];
        private long lastStepTimeNs = 0;
        private float oldVelocityEstimate = 0;

        private StepListener listener;

        public StepDetector()
        {

        }

        public void registerListener(StepListener listener)
        {
            this.listener = listener;
        }

        public void updateAccel(long timeNs, float x, float y, float z)
        {
            float[] vartemp = new float[3];
            vartemp[0] = x;
            vartemp[1] = y;
            vartemp[2] = z;

            // The counter rises before indexing, so the first sample lands in slot 1 and slot 0 is
            // filled by the 50th. Until the ring is full, Math.Min divides by the number of
            // samples seen, which gives a true average because the unused slots hold 0.
            accelRingCounter++;
            accelRingX[accelRingCounter % ACCEL_RING_SIZE] = vartemp[0];
            accelRingY[accelRingCounter % ACCEL_RING_SIZE] = vartemp[1];
            accelRingZ[accelRingCounter % ACCEL_RING_SIZE] = vartemp[2];

            float[] worldZ = new float[3];
            worldZ[0] = SensorFilter.sum(accelRingX) / Math.Min(accelRingCounter, ACCEL_RING_SIZE);
            worldZ[1] = SensorFilter.sum(accelRingY) / Math.Min(accelRingCounter, ACCEL_RING_SIZE);
            worldZ[2] = SensorFilter.sum(accelRingZ) / Math.Min(accelRingCounter, ACCEL_RING_SIZE);

            float normalization_factor = SensorFilter.norma(worldZ);

            worldZ[0] = worldZ[0] / normalization_factor;
            worldZ[1] = worldZ[1] / normalization_factor;
            worldZ[2] = worldZ[2] / normalization_factor;

            // Example: with 49 samples of (0,0,9.8) followed by (0,0,12), the average is
            // (0,0,9.844) and the unit vector is (0,0,1), so currentZ is 12 - 9.844, about 2.16.
            float currentZ = SensorFilter.dot(worldZ, vartemp) - normalization_factor;
            velRingCounter++;
            velRing[velRingCounter % VEL_RING_SIZE] = currentZ;

            float velocityEstimate = SensorFilter.sum(velRing);

            // Requiring the previous sum to be at or below 20 reports one step per rise, not one
            // for every sample above the threshold. registerListener must have been called first,
            // or listener is null here.
            if (velocityEstimate > STEP_THRESHOLD && oldVelocityEstimate <= STEP_THRESHOLD && (timeNs - lastStepTimeNs > STEP_DELAY_NS))
            {
                listener.Step(timeNs);
                lastStepTimeNs = timeNs;
            }

            oldVelocityEstimate = velocityEstimate;
        }

    }
}
