/*
 * Exercises the item collections through their public behaviour: a typed, unique ItemCollection
 * for insert, remove, copy, append and its shortened text; refusals of null, wrong-type, duplicate
 * and out-of-range input; a NamedItemCollection whose name list must stay in step with its items;
 * a StringCollection's joining and validity check; and XML round trips that must carry item type
 * and uniqueness along with the items.
 */
using System.Linq;
using System.Xml;
using Talrilia.IxriTix.CustomCollections;
using Talrilia.IxriTix.Exceptions;
using Talrilia.IxriTix.Serialize;
using Xunit;

namespace Talrilia.IxriTix.Tests
{
	public class CollectionTests
	{
		[Fact]
		public void TypedUniqueItemCollection()
		{
			ItemCollection items = new ItemCollection(typeof(string), true);
			items.Add("a");
			items.Add("c");
			items.Insert(1, "b");
			// Inserting at index 1 moves "c" to index 2, so the list reads a, b, c.
			Assert.Equal(1, items.IndexOf("b"));
			Assert.True(items.Contains("c"));
			Assert.True(items.Remove("c"));
			// A second Remove of the same item returns false rather than throwing.
			Assert.False(items.Remove("c"));

			ItemCollection more = new ItemCollection(typeof(string), true);
			more.Add("d");
			more.Add("e");
			ItemCollection copy = new ItemCollection(typeof(string), true);
			copy.CopyFrom(items);
			copy.AppendCollection(more);
			// CopyFrom takes a and b from items, since c was removed, and AppendCollection adds d
			// and e after them.
			Assert.Equal(new object[] { "a", "b", "d", "e" }, copy.Cast<object>());
			// Four items give a text of only the first three, followed by three dots.
			Assert.Equal("a,b,d...", copy.ToString());
		}

		[Fact]
		public void ItemCollectionRefusesNullOtherTypeDuplicateAndIndexOutside()
		{
			ItemCollection items = new ItemCollection(typeof(string), true);
			items.Add("a");
			Assert.Throws<SolnovanInvalidParameterException>(() => items.Add(null));
			Assert.Throws<SolnovanException>(() => items.Add(5));
			Assert.Throws<SolnovanException>(() => items.Add("a"));
			// Inserting at index Count is refused, so Insert cannot serve as an append at the end.
			Assert.Throws<SolnovanException>(() => items.Insert(items.Count, "b"));
			// None of the four refused calls left an item behind.
			Assert.Equal(1, items.Count);
		}

		[Fact]
		public void NamedItemCollectionKeepsNamesInStep()
		{
			NamedItemCollection named = new NamedItemCollection(typeof(string), true);
			named.Add("one-value", "One");
			named.Add("two-value", "Two");
			named.Add("three-value", "Three");
			// Name lookup ignores case: "TWO" finds the item added under "Two".
			Assert.Equal("two-value", named["TWO"]);
			named["two"] = "second";
			// Setting an item by name replaces its value but keeps the name, so the new value maps
			// back to "Two".
			Assert.Equal("Two", named.GetItemName("second"));

			Assert.True(named.Remove("ONE"));
			// The string overload removes by name and the object overload by value; both take the
			// matching name out with the item.
			Assert.True(named.Remove((object)"three-value"));
			Assert.Equal(new[] { "Two" }, named.GetItemNames());
			NamedItem pair = named.GetNamedItemArray().Single();
			Assert.Equal("Two", pair.Name);
			Assert.Equal("second", pair.Data);
			// A name that differs from an existing one only in case counts as a duplicate, even
			// with a new value.
			Assert.Throws<SolnovanException>(() => named.Add("other", "two"));

			Assert.Throws<SolnovanException>(() => named.Add("unnamed"));
			Assert.Throws<SolnovanException>(() => named.Insert(0, "unnamed"));
			// Add and Insert without a name are refused, and the name count still equals the item
			// count.
			Assert.Equal(named.Count, named.GetItemNames().Length);

			// The parameterless constructor accepts a repeated value; removing by name then takes
			// out only the item named Second.
			NamedItemCollection shared = new NamedItemCollection();
			shared.Add("same", "First");
			shared.Add("same", "Second");
			Assert.True(shared.Remove("Second"));
			Assert.Equal(new[] { "First" }, shared.GetItemNames());
		}

		[Fact]
		public void StringCollectionJoinsAndAssertsNoEmptyItems()
		{
			StringCollection strings = new StringCollection(false, false);
			strings.AddStringArray(new[] { "red", "green", "blue" });
			Assert.Equal("red,green,blue", strings.GetAsCommaSeperatedString());
			Assert.Equal(new[] { "red", "green", "blue" }, strings.GetAsStringArray());
			// An empty string is refused by Add.
			Assert.Throws<SolnovanException>(() => strings.Add(""));

			OperationSupport.InvokeIPropertyValidityAssertValidity(strings);
			// The indexer setter does not refuse an empty string, so only the validity assertion
			// below catches it.
			strings[1] = "";
			Assert.Throws<SolnovanInvalidPropertyValueException>(() => OperationSupport.InvokeIPropertyValidityAssertValidity(strings));
			// An object without the validity interface passes without throwing.
			OperationSupport.InvokeIPropertyValidityAssertValidity(new object());
		}

		[Fact]
		public void CollectionsThroughXmlKeepTypeUniquenessAndItems()
		{
			ItemCollection numbers = new ItemCollection(typeof(int), true);
			numbers.Add(1);
			numbers.Add(2);
			// An int collection comes back from ToXml and FromXml with its item type, its
			// uniqueness flag and its items.
			ItemCollection numbersBack = (ItemCollection)XmlSerialize.FromXml(XmlSerialize.ToXml(numbers));
			Assert.Equal(typeof(int), numbersBack.ItemType);
			Assert.True(numbersBack.UniqueItems);
			Assert.Equal(new object[] { 1, 2 }, numbersBack.Cast<object>());

			StringCollection strings = new StringCollection();
			strings.Add("  padded ");
			StringCollection stringsBack = (StringCollection)XmlSerialize.FromXml(XmlSerialize.ToXml(strings));
			Assert.False(stringsBack.UniqueItems);
			// The default StringCollection is not unique, and its item comes back with the
			// surrounding spaces trimmed.
			Assert.Equal(new[] { "padded" }, stringsBack.GetAsStringArray());

			// ToXml refuses a collection made with the parameterless constructor.
			Assert.Throws<SolnovanException>(() => XmlSerialize.ToXml(new ItemCollection()));

			XmlNode numbersNode = XmlSerialize.ToXmlNode(numbers);
			// Deserializing into a collection of another item type fails, and the exception data
			// is the stored type's assembly-qualified name.
			SolnovanException mismatch = Assert.Throws<SolnovanException>(() => new ItemCollection(typeof(string)).Deserialize(numbersNode));
			Assert.Equal(typeof(int).AssemblyQualifiedName, mismatch.ExceptionData);
			// An ItemType attribute naming a type that cannot be loaded also fails.
			numbersNode.Attributes["ItemType"].Value = "No.Such.Type, NoSuchAssembly";
			Assert.Throws<SolnovanException>(() => new ItemCollection().Deserialize(numbersNode));
		}
	}
}
