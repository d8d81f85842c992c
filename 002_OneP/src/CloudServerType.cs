/// <summary>
/// Server environment code posted as "serverType" to the receipt-verification server.
/// </summary>
public enum CloudServerType
{
	LIVE
}
