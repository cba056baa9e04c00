/*
 * Holds database connection settings and saves or loads them as XML with XmlSerializer, under a
 * root element named XmlDocRoot. The plain password is kept only in memory and is excluded from
 * the XML. Instead, EncryptedPassWord is serialized: it encrypts when read and decrypts into
 * PassWord when set. Loading deserializes into a separate object and then copies its fields into
 * this one.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using RennoMex.CommonLib;

namespace RennoMex.Data {
	[Serializable]
	[XmlRootAttribute("XmlDocRoot")]
	public class DataBaseSettings
	{
		const string encryptionKey1="ENCRYPTION_KEY_PLACEHOLDER";

		private string encryptpwd=encryptionKey1;
		string user=string.Empty;
		string password=string.Empty;
		ProviderTypeEnum providertype;
		string datasource=string.Empty;
		string database=string.Empty;

		public string User {
			get {return XmlStr (user);}
			set {user=value;}
		}
		[XmlIgnore]
		public string PassWord {
			get {return XmlStr (password);}
			set {password=value;}
		}
		public string EncryptedPassWord {
			get {
				return Encryption.EncryptData(PassWord,encryptpwd);
			}
			set {
				PassWord=Encryption.DecryptData(value,encryptpwd);
			}
		}
		public ProviderTypeEnum ProviderType {
			get {return providertype;}
			set {providertype=value;}
		}
		public string DataSource {
			get {return XmlStr (datasource);}
			set {datasource=value;}
		}
		public string DataBaseName {
			get {return XmlStr (database);}
			set {database=value;}
		}
		public string DataBasePath {
			get;
			set;
		}

		/// <summary>
		/// Maps the provider to an ADO.NET provider name; None or any unlisted value throws
		/// ArgumentException. Because it has no setter, XmlSerializer does not write it.
		/// </summary>
		public string DataServer {
			get {
				switch (providertype) {
					case ProviderTypeEnum.None: 
						throw new ArgumentException("ProviderType");
					case ProviderTypeEnum.Access: 
						return "System.Data.OleDb";
					case ProviderTypeEnum.SqlClient: 
						return "System.Data.SqlClient";
					case ProviderTypeEnum.MySql: 
						return "MySql.Data.MySqlClient";
					case ProviderTypeEnum.MySql_Odbc: 
						return "MySql.Data.Odbc";
					case ProviderTypeEnum.FireBird: 
						return "System.Data.Odbc";
					case ProviderTypeEnum.Paradox: 
						return "System.Data.Odbc";
					case ProviderTypeEnum.Postgre: 
						return "System.Data.Odbc";
					case ProviderTypeEnum.Excel: 
						return "System.Data.OleDb";
					default: 
						throw new ArgumentException("ProviderType");
				}
			}
		}


		/// <summary>
		/// Null or empty strings come back as a single space, so these elements never serialize
		/// empty. A loaded value stays " " because the setters store it as given.
		/// </summary>
		static string XmlStr (string S) {
			if (string.IsNullOrEmpty(S)) {
				return (" ");
			} else {
				return (S);
			}
		}

		/// <summary>
		/// DataBasePath and the encryption key field are not copied, so loading keeps this
		/// instance's values for them.
		/// </summary>
		private void CopyFrom (DataBaseSettings Source) {
			user=Source.user;
			password=Source.password;
			providertype=Source.providertype;
			datasource=Source.datasource;
			database=Source.database;
		}

		public void SetDefaultPath () {
			providertype=ProviderTypeEnum.Access;
			datasource=AnalyzerPath.DataBaseDefaultPath+"\\CbDatabase.mdb";
		}

		public void SaveXmlFile(string FileName) {
			XmlSerializer serializer=new XmlSerializer(typeof(DataBaseSettings));
			TextWriter textWriter=new StreamWriter(FileName);
			serializer.Serialize(textWriter, this);
			textWriter.Close();
		}

		public void LoadXmlFile(string FileName) {
			XmlSerializer serializer=new XmlSerializer(typeof(DataBaseSettings));
			DataBaseSettings dataBaseSettings=new DataBaseSettings();
			// A missing file throws here, before the try, and leaves the instance untouched.
			// Malformed XML (InvalidOperationException) leaves the fresh default object in place,
			// whose empty fields then overwrite this one in finally.
			TextReader textReader=new StreamReader(FileName);
			try {
				// Deserialize assigns the read xml to the current instance.
				dataBaseSettings=(DataBaseSettings)serializer.Deserialize(textReader);
			} catch (InvalidOperationException) {

			} finally {
				textReader.Close();
				CopyFrom (dataBaseSettings);
			}
		}
	}
}
