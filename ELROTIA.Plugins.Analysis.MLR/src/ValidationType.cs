/*
 * Names three validation kinds as enum values; Leverage is the default zero.
 */
namespace ELROTIA.Plugins.Analysis
{
    public enum ValidationType
    {
        Leverage,
        CrossVal,
        TestVal,
    }
}
