/*
 * Reads and writes objects as XML with DataContractSerializer, with one file bound to each
 * instance, and can check that file against an XSD schema. The path is validated at construction:
 * an existing directory for the one-argument constructor, or an existing folder and a .xml name
 * for the two-argument one. Load, Save and FileIsValidWith each assert file permission for that
 * path before opening it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace EmergencyRecover
{
	public class XmlIo
	{
		/// <summary>
		/// Static, so every XmlIo instance shares it: FileIsValidWith sets it to true, and any
		/// schema validation error reported to XmlValidationEventHandler sets it to false.
		/// </summary>
		private static bool fileIsValid = true;
        private readonly string _fullFilename;

        #region schema validation event

        public event ValidationEventHandler ValidationEvent;

		#endregion

		/// <summary>
		/// Accepts a relative or absolute path but throws ArgumentException if it is empty or its
		/// directory does not exist. The stored name is made absolute with Path.GetFullPath.
		/// </summary>
		public XmlIo(string fullOrRelativePath)
		{
			if (IsValidFullFilename(fullOrRelativePath))
			{
				_fullFilename = Path.GetFullPath(fullOrRelativePath);
			}
			else
			{
				throw new ArgumentException("fullOrRelativePath is invalid");
			}
		}

		[Obsolete("Dieser Konstruktor existiert nur noch für die Abwärtskompatibilität.", false)]
		public XmlIo(string filepath, string filename)
		{
			Filepath = ValidateFilepath(filepath);
			Filename = ValidateFilename(filename);
			_fullFilename = Path.Combine(filepath, filename);
		}

		public string Filepath
		{
			get;
			private set;
		}

		public string Filename
		{
			get;
			private set;
		}

		/// <summary>
		/// Opens the file for reading and deserializes a T. A SerializationException is rethrown
		/// with the original as its inner exception after the stream is closed. Other failures,
		/// such as a missing file, surface from the FileStream constructor.
		/// </summary>
		public T Load<T>()
		{
			var filePermission = new FileIOPermission(FileIOPermissionAccess.Read, _fullFilename);
			filePermission.Assert();
			var fs = new FileStream(_fullFilename, FileMode.Open, FileAccess.Read);
			var reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas());
			var deserializer = new DataContractSerializer(typeof (T));
			object obj = null;

			try
			{
				obj = deserializer.ReadObject(reader);
			}
			catch (SerializationException ex)
			{
				fs.Close();
				throw new SerializationException(ex.Message, ex);
			}

			fs.Close();
			return (T) obj;
		}

		public void Save<T>(T businessObject)
		{
			var filePermission = new FileIOPermission(FileIOPermissionAccess.Write, _fullFilename);
			filePermission.Assert();
			var xmlWriter = new XmlTextWriter(_fullFilename, Encoding.UTF8);

			if (xmlWriter == null)
			{
				throw new NullReferenceException();
			}

			xmlWriter.Formatting = Formatting.Indented;
			var serializer = new DataContractSerializer(businessObject.GetType());
			serializer.WriteObject(xmlWriter, businessObject);
			xmlWriter.Close();
		}

		/// <summary>
		/// Reads the whole file through a schema-validating reader, with the schema file looked up
		/// in the same directory as the data file. Returns false if any validation event fired
		/// during the read.
		/// </summary>
		public bool FileIsValidWith(string validationSchemaFilename)
		{
			var filePermission = new FileIOPermission(FileIOPermissionAccess.Read, _fullFilename);
			filePermission.Assert();
			fileIsValid = true;

			var readerSetting = new XmlReaderSettings();
			readerSetting.Schemas.Add(null, Path.Combine(Path.GetDirectoryName(_fullFilename), validationSchemaFilename));
			readerSetting.ValidationType = ValidationType.Schema;
			readerSetting.ValidationEventHandler += XmlValidationEventHandler;
			var reader = XmlReader.Create(_fullFilename, readerSetting);

			while (reader.Read())
			{
			}

			readerSetting.CloseInput = true;

			return fileIsValid;
		}

		private static bool IsValidFullFilename(string fullFilename)
		{
			return !string.IsNullOrEmpty(fullFilename) && Directory.Exists(Path.GetDirectoryName(fullFilename));
		}

		private string ValidateFilename(string filename)
		{
			if (!IsValidEntry(filename))
			{
				throw new ArgumentException();
			}

			if (!filename.EndsWith(".xml"))
			{
				throw new ArgumentException("Filename-extension is either missing or wrong. It must be .xml");
			}

			Filename = filename;
			return filename;
		}

		private string ValidateFilepath(string filepath)
		{
			if (!IsValidPath(filepath))
			{
				throw new DirectoryNotFoundException();
			}

			// A trailing backslash is trimmed, so C:\Data\ becomes C:\Data.
			if (filepath.EndsWith("\\"))
			{
				filepath = filepath.Substring(0, filepath.Length - 1);
			}

			Filepath = filepath;
			return filepath;
		}

		private static bool IsValidEntry(string entry)
		{
			return !string.IsNullOrEmpty(entry);
		}

		private static bool IsValidPath(string path)
		{
			return Directory.Exists(path);
		}

		#region schema validation event handler

		private void XmlValidationEventHandler(object sender, ValidationEventArgs e)
		{
			fileIsValid = false;

			if (ValidationEvent != null)
			{
				ValidationEvent(this, e);
			}
		}

		#endregion
	}
}
