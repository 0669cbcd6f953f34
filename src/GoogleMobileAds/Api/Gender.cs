/*
 * Three-value gender enum; Unknown comes first, so it has value zero.
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
