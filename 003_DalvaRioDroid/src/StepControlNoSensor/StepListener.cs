/*
 * Declares one callback, Step, that receives a long time value.
 */
namespace DalvaRio.Droid.StepControlNoSensor
{
    public interface StepListener
    {
        void Step(long timeNs);
    }
}
