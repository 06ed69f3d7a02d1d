// Stand-in for the Google Play services Java binding Com.Google.Android.Gms.Common.Api.Status: the
// status of a call, named only as the return type of Result.getStatus() in the game's bindings.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}
}
