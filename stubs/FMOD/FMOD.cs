// Stand-in for the sound middleware's (FMOD) core namespace: the result codes its calls return.
namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_INVALID_HANDLE,
		ERR_INVALID_PARAM,
	}
}
