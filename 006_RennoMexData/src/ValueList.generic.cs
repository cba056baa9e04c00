/*
 * Holds one named series of timestamped values of a numeric type, kept as three lists of times,
 * values and descriptions, with a unit and an interval. The object-typed properties expose the
 * lists through IValueList, and their setters pass through the New*Range methods.
 */
using System;
using System.Collections.Generic;

namespace RennoMex.Data {
	public class ValueList<TNumericType> : IValueList  {

		private string name;
		private string unit;
		private double interval;

		private List<DateTime> utcs;
		private List<TNumericType> values;
		private List<string> descriptions;

		public string Name  {
			get {return name;}
			set {name=value;}
		}
		public string Unit  {
			get {return unit;}
			set {unit=value;}
		}
		public double Interval  {
			get {return interval;}
			set {interval=value;}
		}
		public object Utcs  {
			get {return utcs;}
			set {NewUtcRange(value);}
		}
		public object Values  {
			get {return values;}
			set {NewValueRange(value);}
		}
		public object Descriptions {
			get {return descriptions;}
			set {NewDescriptionRange(value);}
		}

		public ValueList() {
			values=new List<TNumericType>();
			utcs=new List<DateTime>();
			descriptions=new List<string>();
		}

		public void ClearTable() {
			values.Clear();
			utcs.Clear();
			descriptions.Clear();
		}

		/// <summary>
		/// Casts and stores the given list itself, not a copy. A list of another type throws
		/// InvalidCastException, and nothing checks that the three lists have the same length.
		/// </summary>
		public void NewUtcRange(object newutcList) {
			List<DateTime>newUtcTable=(List<DateTime>)newutcList;
			utcs=newUtcTable;
		}
		public void NewValueRange(object newValueList) {
			List<TNumericType>newValueTable=(List<TNumericType>)newValueList;
			values=newValueTable;
		}
		public void NewDescriptionRange(object newDescriptionList) {
			List<string>newDescriptionTable=(List<string>)newDescriptionList;
			descriptions=newDescriptionTable;
		}
	}
}
