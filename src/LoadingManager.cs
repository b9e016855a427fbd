/*
 * Holds one shared progress value, written through SetSecondCompletion.
 */
namespace AlsaRa
{
    public static class LoadingManager
    {
        public static float SecondCompletion;

        public static void SetSecondCompletion(float pCompletion)
        {
            SecondCompletion = pCompletion;
        }
    }
}
