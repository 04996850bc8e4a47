/*
 * Classifies a sign; Undefined and Mixed lie outside -1 to 1.
 */
namespace WorkTracer.Mathematics
{
    public enum Sign
    {
        Undefined = -2,
        Negative = -1,
        Zero = 0,
        Positive = 1,
        Mixed = 2
    }
}
