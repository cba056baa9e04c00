/*
 * Stages a DataTable as a tab-delimited text file that an OLE DB insert can read. CreateIniFile
 * writes Schema.ini with each column's name and type, CreateTextTable writes the rows to
 * Table1.txt, both in AnalyzerPath.TemporaryPath, and ConvertInsertString rewrites an INSERT so it
 * selects from that file. The file has no header, so columns are matched by position, and both
 * files must come from the same DataTable. When DataBaseFactory.IsOleProvider rejects the
 * provider, nothing is written and the SQL is returned unchanged.
 */
using System;
using System.IO;
using System.Globalization;
using System.Data;
using System.Text;
using RennoMex.CommonLib;

namespace RennoMex.Data {
	public static class AccessSql {
		// Schema.ini has to be in the same directory as Table1.txt
		public static void CreateIniFile (ProviderTypeEnum providertype, DataTable dataTable) {
			if (!DataBaseFactory.IsOleProvider(providertype)) {
				return;
			}
			StreamWriter iniWriter=new StreamWriter(AnalyzerPath.TemporaryPath+"\\Schema.ini");
			iniWriter.WriteLine ("[Table1.txt]");
			iniWriter.WriteLine ("Format = TabDelimited");
			iniWriter.WriteLine ("ColNameHeader = False");
			StringBuilder builder=new StringBuilder();
			// Columns are numbered from 1, so column 0 named Name, a string with MaxLength 20,
			// gives the line Col1 = Name Text Width 20. A type not in the list leaves the type
			// part empty.
			for (int i=0;i<dataTable.Columns.Count;i++) {
				DataColumn col=dataTable.Columns[i];
				builder.Length=0;
				builder.Append ("Col");
				builder.Append(i+1);
				builder.Append (" = ");
				builder.Append (col.ColumnName);
				builder.Append (' ');
				string ftype=string.Empty;
				if (col.DataType==typeof(bool)) {
					ftype="Bit";
				} else if (col.DataType==typeof(byte)) {
					ftype="Byte";
				} else if (col.DataType==typeof(short)){
					ftype="Short";
				} else if (col.DataType==typeof(ushort)){
					ftype="Short";
				} else if (col.DataType==typeof(int)) {
					ftype="Integer";
				} else if (col.DataType==typeof(uint)) {
					ftype="Integer";
				} else if (col.DataType==typeof(long)) {
					ftype="Long";
				} else if (col.DataType==typeof(float)) {
					ftype="Single";
				} else if (col.DataType==typeof(double)) {
					ftype="Double";
				} else if (col.DataType==typeof(DateTime)) {
					ftype="DateTime";
				} else if (col.DataType==typeof(string)) {
					ftype="Text Width "+col.MaxLength;
				}
				builder.Append (ftype);
				iniWriter.WriteLine (builder.ToString());
			}
			iniWriter.Close();
		}


		/// <summary>
		/// Orders day, month and year the way the first 'd', 'M' and 'y' appear in the short date
		/// pattern. For dd.MM.yyyy the indexes are 0, 3 and 6, giving dd/MM/yyyy HH:mm:ss. For
		/// M/d/yyyy they are 0, 2 and 4, giving MM/dd/yyyy HH:mm:ss. Any order not listed returns
		/// an empty string.
		/// </summary>
		static string GetFormatString (string shortDatePattern) {
			int indexyear=shortDatePattern.IndexOf('y');
			int indexmonth=shortDatePattern.IndexOf('M');
			int indexday=shortDatePattern.IndexOf('d');
			if ((indexday<indexmonth) && (indexmonth<indexyear)) {
				return("dd/MM/yyyy HH:mm:ss");
			} else if ((indexmonth<indexday) && (indexday<indexyear)) {
				return("MM/dd/yyyy HH:mm:ss");
			} else if ((indexyear<indexmonth) && (indexmonth<indexday)) {
				return("yyyy/MM/dd HH:mm:ss");
			} else if ((indexmonth<indexyear) && (indexyear<indexday)) {
				return("MM/yyyy/dd HH:mm:ss");
			} else if ((indexday<indexyear) && (indexyear<indexmonth)) {
				return("dd/yyyy/MM HH:mm:ss");
			}
			return(string.Empty);
		}

		//creates a tab delimited text table Table1.txt in the temporary path. It uses the ansi codepage.
		public static void CreateTextTable (ProviderTypeEnum providertype, DataTable dataTable) {
			if (!DataBaseFactory.IsOleProvider(providertype)) {
				return;
			}
			CultureInfo ci=CultureInfo.CurrentCulture;
			string DTShortFormat=ci.DateTimeFormat.ShortDatePattern;
			string formatDateString="dd/MM/yyyy HH:mm:ss";
			formatDateString=GetFormatString (DTShortFormat);
			StringBuilder builder=new StringBuilder();
			StreamWriter tableWriter=new StreamWriter(AnalyzerPath.TemporaryPath+"\\Table1.txt",false,Encoding.Default);
			string dataString;
			foreach (DataRow dataRow in dataTable.Rows) {
				builder.Length=0;
				bool first=true;
				for (int n=0;n<dataTable.Columns.Count;n++) {
					if (first) {
						first=false;
					} else {
						builder.Append('\t');
					}
					// Non-null DateTime cells use that format, in which '/' is replaced by the
					// culture's date separator. Other cells use ToString, so a DBNull cell becomes
					// an empty field between tabs.
					if (!(dataRow.IsNull(n))
						& (dataTable.Columns[n].DataType==typeof(DateTime))) {
						DateTime dateTime=(DateTime)dataRow[n];
						dataString=dateTime.ToString(formatDateString);
					} else {
						dataString=dataRow[n].ToString();
					}
					builder.Append (dataString);
				}
				tableWriter.WriteLine(builder);
			}
			tableWriter.Close();
		}

		/// <summary>
		/// Turns INSERT INTO T (A,B) VALUES (...) into INSERT INTO T SELECT A,B FROM [Table1#txt]
		/// IN '&lt;temp path&gt;' 'Text;'; so the row values come from the staged file. The
		/// character just before the first '(' is dropped, and so is everything after the first
		/// ')'. The string therefore needs a '(' at index 1 or later, followed by a ')'.
		/// </summary>
		public static string ConvertInsertString (ProviderTypeEnum providertype, string sqlStr) {
			if (!DataBaseFactory.IsOleProvider(providertype)) {
				return sqlStr;
			}
			StringBuilder builder=new StringBuilder();
			int start=sqlStr.IndexOf ('(');
			int ende=sqlStr.IndexOf (')');
			builder.Append(sqlStr.Substring(0,start-1));
			builder.Append(" SELECT ");
			builder.Append(sqlStr.Substring(start+1,ende-start-1));
			string fromstring=" FROM [Table1#txt] IN '"+
				AnalyzerPath.TemporaryPath+"' 'Text;';";
			builder.Append (fromstring);
			return (builder.ToString ());
		}
	}
}
