/// <summary>
/// Whole number of any size (held in System.Numerics.BigInteger).
/// </summary>
public class BigInteger
{
    System.Numerics.BigInteger mValue;

    BigInteger(System.Numerics.BigInteger _value)
    {
        mValue = _value;
    }

    public BigInteger(int _value)
    {
        mValue = _value;
    }

    /// <summary>
    /// Parses digits (0-9, then a-z) in the given radix.
    /// </summary>
    public BigInteger(string _digits, int _radix)
    {
        foreach (char c in _digits.ToLowerInvariant())
        {
            mValue = mValue * _radix + "0123456789abcdefghijklmnopqrstuvwxyz".IndexOf(c);
        }
    }

    public static BigInteger operator *(BigInteger a, BigInteger b)
    {
        return new BigInteger(a.mValue * b.mValue);
    }

    public static BigInteger operator /(BigInteger a, BigInteger b)
    {
        return new BigInteger(a.mValue / b.mValue);
    }

    public override string ToString()
    {
        return mValue.ToString();
    }
}
