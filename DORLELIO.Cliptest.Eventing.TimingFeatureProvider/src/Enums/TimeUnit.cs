/*
 * Each value is the unit's length in seconds, used as a multiplier.
 */
namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Enums;

public enum TimeUnit
{
    Seconds = 1,
    Minutes = 60,
    Hours = 3600,
    Days = 86400
}
