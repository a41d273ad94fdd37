/*
 * Gender values in the GoogleMobileAds API: unknown, male or female, from 0.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
