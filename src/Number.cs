using System;
using System.Globalization;
using System.Numerics;

/// <summary>
/// The big whole number every currency and stat uses. Its text form is plain decimal digits (with a
/// leading '-' when negative), which is what the save data stores and reads back. Products with a
/// float and quotients drop the fraction (toward zero), so a value below 1 is 0.
/// </summary>
public class Number : IComparable<Number>
{
	private readonly BigInteger value;

	public static readonly Number Zero = new Number(0);

	public Number(int num)
	{
		value = num;
	}

	/// <summary>Digits with an optional sign; anything after a decimal point is dropped. Empty, null or unreadable text is 0.</summary>
	public Number(string num)
	{
		value = Parse(num);
	}

	private Number(BigInteger num)
	{
		value = num;
	}

	private static BigInteger Parse(string num)
	{
		if (string.IsNullOrEmpty(num))
		{
			return BigInteger.Zero;
		}
		string s = num.Trim();
		int point = s.IndexOf('.');
		if (point >= 0)
		{
			s = s.Substring(0, point);
		}
		BigInteger result;
		if (s.Length == 0 || s == "-" || s == "+" || !BigInteger.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result))
		{
			return BigInteger.Zero;
		}
		return result;
	}

	/// <summary>A float as an exact decimal fraction mantissa / 10^exponent, so a product keeps every digit of the big side.</summary>
	private static BigInteger Fraction(float factor, out BigInteger denominator)
	{
		decimal d = (decimal)factor;
		int[] bits = decimal.GetBits(d);
		BigInteger mantissa = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
		denominator = BigInteger.Pow(10, (bits[3] >> 16) & 0xFF);
		return d < 0 ? -mantissa : mantissa;
	}

	public static Number operator +(Number a, Number b) { return new Number(a.value + b.value); }
	public static Number operator +(Number a, int b) { return new Number(a.value + b); }
	public static Number operator +(int a, Number b) { return new Number(a + b.value); }
	public static Number operator -(Number a, Number b) { return new Number(a.value - b.value); }
	public static Number operator -(Number a, int b) { return new Number(a.value - b); }
	public static Number operator -(int a, Number b) { return new Number(a - b.value); }
	public static Number operator *(Number a, Number b) { return new Number(a.value * b.value); }
	public static Number operator *(Number a, int b) { return new Number(a.value * b); }
	public static Number operator *(Number a, float b)
	{
		BigInteger denominator;
		BigInteger numerator = Fraction(b, out denominator);
		return new Number(a.value * numerator / denominator);
	}

	public static Number operator /(Number a, Number b) { return new Number(a.value / b.value); }
	public static Number operator /(Number a, int b) { return new Number(a.value / b); }

	public static Number operator /(Number a, float b)
	{
		BigInteger denominator;
		BigInteger numerator = Fraction(b, out denominator);
		return new Number(a.value * denominator / numerator);
	}

	public static bool operator >(Number a, Number b) { return a.value > b.value; }
	public static bool operator <(Number a, Number b) { return a.value < b.value; }
	public static bool operator >=(Number a, Number b) { return a.value >= b.value; }
	public static bool operator <=(Number a, Number b) { return a.value <= b.value; }
	public static bool operator >(Number a, int b) { return a.value > b; }
	public static bool operator <(Number a, int b) { return a.value < b; }
	public static bool operator >=(Number a, int b) { return a.value >= b; }
	public static bool operator <=(Number a, int b) { return a.value <= b; }
	public static bool operator >(int a, Number b) { return a > b.value; }
	public static bool operator <(int a, Number b) { return a < b.value; }
	public static bool operator >=(int a, Number b) { return a >= b.value; }
	public static bool operator <=(int a, Number b) { return a <= b.value; }

	public static bool operator ==(Number a, Number b)
	{
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
		{
			return ReferenceEquals(a, b);
		}
		return a.value == b.value;
	}

	public static bool operator !=(Number a, Number b) { return !(a == b); }
	public static bool operator ==(Number a, int b) { return !ReferenceEquals(a, null) && a.value == b; }
	public static bool operator !=(Number a, int b) { return !(a == b); }

	public static implicit operator Number(int num) { return new Number(num); }

	public override bool Equals(object obj)
	{
		Number other = obj as Number;
		return !ReferenceEquals(other, null) && other.value == value;
	}

	public override int GetHashCode() { return value.GetHashCode(); }

	public int CompareTo(Number other) { return value.CompareTo(other.value); }

	/// <summary>The ratio a / b as a float (a progress bar's fill); 0 when b is 0.</summary>
	public static float ModTwoNumber(Number a, Number b)
	{
		if (b.value.IsZero)
		{
			return 0f;
		}
		return (float)Math.Exp(BigInteger.Log(BigInteger.Abs(a.value)) - BigInteger.Log(BigInteger.Abs(b.value))) * (a.value.Sign * b.value.Sign);
	}

	/// <summary>The value as an int, held at int's bounds when it is larger.</summary>
	public int ConvertNumberToInt(Number num)
	{
		if (num.value > int.MaxValue)
		{
			return int.MaxValue;
		}
		if (num.value < int.MinValue)
		{
			return int.MinValue;
		}
		return (int)num.value;
	}

	/// <summary>The text form the save data stores.</summary>
	public string ConvertNumberToString(Number num)
	{
		return num.ToString();
	}

	public override string ToString()
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}
}
