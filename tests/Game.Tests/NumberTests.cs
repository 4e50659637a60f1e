/*
 * Checks Number, a big integer held as decimal text: first through what the NumberTest component
 * logs, then through its operators, comparisons, int conversion and float ratio.
 */
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Game.Tests
{
	public class NumberTests : GameTest
	{
		[Fact]
		public void NumberTestLogsProductsAndQuotientsOfBigValues()
		{
			var test = new GameObject("NumberTest").AddComponent<NumberTest>();
			test.strNumber1 = "123456789012345678901234567890";
			test.strNumber3 = 10f;
			// One frame lets the component log the product of strNumber1 and strNumber3.
			Engine.RunFrame();
			Assert.True(Logged("123456789012345678901234567890*10=1234567890123456789012345678900"));
			test.strNumber1 = "12345";
			test.TestMuli();
			Assert.True(Logged("======Number3:3703"));
			Assert.True(Logged("======Number11:109732236"));
			test.TestMod();
			Assert.True(Logged("======Number3:1763"));
			Assert.True(Logged("======Number11:0"));
		}

		[Fact]
		public void ArithmeticAndComparisonsHoldFarBeyondLong()
		{
			var big = new Number("99999999999999999999999999");
			Assert.Equal("100000000000000000000000000", (big + 1).ToString());
			Assert.Equal("-99999999999999999999999998", (1 - big + new Number("-1") + 1).ToString());
			Assert.Equal("199999999999999999999999998", (big * 2).ToString());
			// Dividing by a float truncates, dropping the half.
			Assert.Equal("49999999999999999999999999", (big / 2f).ToString());
			Assert.True(big > new Number("99999999999999999999999998"));
			Assert.True(new Number("-5") < 0 && 0 < big && big >= new Number("99999999999999999999999999") && big <= new Number("99999999999999999999999999"));
			Assert.True(new Number("42") == 42 && new Number("42") == new Number("42") && new Number("41") != 42);
			// Values beyond int range convert to int.MaxValue.
			Assert.Equal(int.MaxValue, big.ConvertNumberToInt(big));
			Assert.Equal(-7, Number.Zero.ConvertNumberToInt(new Number("-7")));
		}

		[Fact]
		public void EmptyTextIsZeroAndSmallQuotientsDropToZero()
		{
			// Both empty and null text read as zero.
			Assert.True(new Number("") == Number.Zero && new Number((string)null) == 0);
			Assert.Equal("0", (new Number("3") / 4f).ToString());
			Assert.Equal("1", (new Number("7") / 4).ToString());
			Assert.Equal(0.75f, Number.ModTwoNumber(new Number("3"), new Number("4")), 3);
			// The ratio holds for values far past long.
			Assert.Equal(0.5f, Number.ModTwoNumber(new Number("5000000000000000000000"), new Number("10000000000000000000000")), 3);
		}
	}
}
