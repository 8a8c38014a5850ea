/*
 * Checks that XmlIo saves a configuration and loads it back through both the path constructor and
 * the obsolete folder-and-name one, and that FileIsValidWith judges a file against a schema and
 * raises ValidationEvent on a failure. Each test instance works in its own GUID-named temp folder,
 * which Dispose deletes with its contents.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace EmergencyRecover.Tests
{
	public class XmlIoTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public XmlIoTests()
		{
			Directory.CreateDirectory(_folder);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		[Fact]
		public void SavedConfigurationLoadsBackThroughBothConstructors()
		{
			var path = Path.Combine(_folder, "config.xml");
			new XmlIo(path).Save(new ConfigurationContainer { DeletePeds = true, KeyContainer = new KeyContainer { Ctrl = true, Key = Keys.F5, Name = "Recover" } });
#pragma warning disable 618
			// Warning 618 is silenced for the obsolete constructor, which the test expects to
			// reject a name without .xml and a folder that doesn't exist.
			var obsolete = new XmlIo(_folder, "config.xml");
			Assert.Throws<ArgumentException>(() => new XmlIo(_folder, "config"));
			Assert.Throws<DirectoryNotFoundException>(() => new XmlIo(Path.Combine(_folder, "missing"), "config.xml"));
#pragma warning restore 618

			foreach (var loaded in new[] { new XmlIo(path).Load<ConfigurationContainer>(), obsolete.Load<ConfigurationContainer>() })
			{
				Assert.True(loaded.DeletePeds);
				Assert.False(loaded.UnlockVehicles);
				Assert.True(loaded.KeyContainer.Ctrl);
				Assert.False(loaded.KeyContainer.Shift);
				Assert.Equal(Keys.F5, loaded.KeyContainer.Key);
				Assert.Equal("Recover", loaded.KeyContainer.Name);
			}
		}

		[Fact]
		public void ValidFileAnswersTrueAfterAFileThatBrokeTheSchema()
		{
			// The schema makes n an int, so the text x breaks it and 1 meets it, and exactly one
			// error event is expected.
			File.WriteAllText(Path.Combine(_folder, "n.xsd"), "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='n' type='xs:int'/></xs:schema>");
			File.WriteAllText(Path.Combine(_folder, "bad.xml"), "<n>x</n>");
			File.WriteAllText(Path.Combine(_folder, "good.xml"), "<n>1</n>");
			var bad = new XmlIo(Path.Combine(_folder, "bad.xml"));
			var errors = 0;
			bad.ValidationEvent += (sender, e) => errors++;

			Assert.False(bad.FileIsValidWith("n.xsd"));
			Assert.Equal(1, errors);
			Assert.True(new XmlIo(Path.Combine(_folder, "good.xml")).FileIsValidWith("n.xsd"));
		}
	}
}
