/// <summary>
/// Store platform code posted as "os" to the receipt-verification server.
/// </summary>
public enum ServerType
{
	ANDROID_GOOGLE,
	IOS
}
