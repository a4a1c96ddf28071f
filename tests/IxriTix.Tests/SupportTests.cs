/*
 * Checks that SafeConvert falls back to the caller's default on null, DBNull and unparsable input.
 * It also checks generic delegates created by method name from an instance and from a type, and
 * EnumItem's text and equality. Doubler supplies one method that returns a value and one that
 * returns an exception.
 */
using System;
using System.Collections.Generic;
using Talrilia.IxriTix.CustomConvert;
using Talrilia.IxriTix.Support.Classes;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class Doubler
	{
		public GenericMethodResult Double(params object[] parameters)
		{
			// The first parameter must be a boxed int.
			return new GenericMethodResult((int)parameters[0] * 2);
		}

		public static GenericMethodResult Fail(params object[] parameters)
		{
			return new GenericMethodResult(new InvalidOperationException("failed"));
		}
	}

	public class SupportTests
	{
		[Fact]
		public void SafeConvertGivesValueOrDefault()
		{
			Assert.Equal(42, SafeConvert.ToInt32("42", -1));
			Assert.Equal(-1, SafeConvert.ToInt32(null, -1));
			Assert.Equal(-1, SafeConvert.ToInt32(DBNull.Value, -1));
			Assert.Equal(-1, SafeConvert.ToInt32("many", -1));

			// Besides the fallback, ToString trims both the spaces and the trailing zero
			// character.
			Assert.Equal("text", SafeConvert.ToString(" text\0", "default"));
			Assert.Equal("default", SafeConvert.ToString(null, "default"));
			Assert.Equal("default", SafeConvert.ToString(DBNull.Value, "default"));

			Assert.Equal(new DateTime(2024, 5, 6), SafeConvert.ToDateTime("2024-05-06", DateTime.MinValue));
			Assert.Equal(DateTime.MinValue, SafeConvert.ToDateTime(null, DateTime.MinValue));
			Assert.Equal(DateTime.MinValue, SafeConvert.ToDateTime(DBNull.Value, DateTime.MinValue));
			Assert.Equal(DateTime.MinValue, SafeConvert.ToDateTime("someday", DateTime.MinValue));

			Assert.True(SafeConvert.ToBoolean("true", false));
			Assert.False(SafeConvert.ToBoolean(null, false));
			Assert.False(SafeConvert.ToBoolean(DBNull.Value, false));
			Assert.False(SafeConvert.ToBoolean("maybe", false));
		}

		[Fact]
		public void GenericDelegatesFromInstanceAndStaticMethods()
		{
			GenericMethodDelegate doubler = AsyncMethod.CreateGenericDelegate("Double", new Doubler());
			Assert.Equal(42, doubler(21).GetResult());

			GenericMethodDelegate failer = AsyncMethod.CreateGenericDelegate("Fail", typeof(Doubler));
			// GetResult rethrows the exception that the method put into its result.
			Assert.Equal("failed", Assert.Throws<InvalidOperationException>(() => failer().GetResult()).Message);
		}

		[Fact]
		public void EnumItemShowsDescriptionAndComparesByValue()
		{
			EnumItem hourly = new EnumItem(TraceLogFrequency.Hourly, "Every hour");
			Assert.Equal("Every hour", hourly.ToString());
			// Equality looks at the enum value, not at the description.
			Assert.True(hourly.Equals(new EnumItem(TraceLogFrequency.Hourly)));
			Assert.False(hourly.Equals(new EnumItem(TraceLogFrequency.Daily)));

			// Without a description, the text is the enum member's name.
			Assert.Equal("Hourly", new EnumItem(TraceLogFrequency.Hourly).ToString());
			// An EnumItem also equals the bare enum value.
			Assert.True(hourly.Equals((object)TraceLogFrequency.Hourly));
			Assert.Single(new HashSet<EnumItem> { hourly, new EnumItem(TraceLogFrequency.Hourly) });
		}
	}
}
