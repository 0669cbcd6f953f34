/*
 * Three-value gender enum; Unknown comes first, so it has value zero.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
