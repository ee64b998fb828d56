/// <summary>
/// Status codes: ErrorCode is the web server's reply code, KakaoErrorCode a failure code of the
/// Kakao message plug-in the game no longer uses.
/// </summary>
public static class Global
{
	public enum ErrorCode
	{
		OK = 0,
		NOT_ENOUGH_CASH = 17,
		FRIEND_ALREADY_SEND_ERROR = 30,
	}

	public enum KakaoErrorCode
	{
		MESSAGE_SEND_LOCK_USER = 1,
		MESSAGE_SEND_OVER_MAX_USER = 2,
		MESSAGE_SEND_RESTRICTED_USER = 3,
		MESSAGE_SEND_WITHIN_24_HOURS_USER = 4,
	}
}
