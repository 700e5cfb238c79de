/*
 * A rectangular table of aggregate functions, one per cell, all created from the factory when the
 * table is built. AddValue feeds a value into cell (i, j), and the indexer returns that cell's
 * aggregate result. GetPercent treats the bottom-right cell's result as the grand total.
 */
namespace JalveVex.Olap {
using System;

	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable"]/*' />
	[
	ExcludeDocumentation
	]
	public class FactTable {
		private AggregateFunctionFactory factory;
		private IAggregateFunction[,] table;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.#ctor/3"]/*' />
		public FactTable(AggregateFunctionFactory factory, int rowCount, int columnCount) {
			if (factory == null)
				throw new ArgumentNullException("factory");
			this.factory = factory;
			table = new IAggregateFunction[rowCount, columnCount];
			// Every cell is filled here, so AddValue and the indexer never meet an empty slot. A
			// zero row or column count gives an empty table.
			for (int i = 0; i < rowCount; i++)
				for (int j = 0; j < columnCount; j++)
					table[i, j] = factory.CreateFuntion();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.AddValue/3"]/*' />
		public void AddValue(int i, int j, double value) {
			table[i, j].AddValue(value);
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.this/2"]/*' />
		public virtual double this[int i, int j] {
			get {
				return table[i, j].GetResult();
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.RowCount"]/*' />
		public int RowCount {
			get {
				// The count is read from the array bound: a dimension of length 0 has upper bound
				// -1, which gives 0.
				return table.GetUpperBound(0) + 1;
			}
		}
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.ColumnCount"]/*' />
		public int ColumnCount {
			get {
				return table.GetUpperBound(1) + 1;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.CanGetPercent"]/*' />
		public virtual bool CanGetPercent {
			get {
				return factory.CanGetPercent;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="FactTable.GetPercent/1"]/*' />
		public virtual double GetPercent(double value) {
			if(!CanGetPercent)  
				throw new InvalidOperationException();
			// The bottom-right cell serves as the total. Example: a total of 200 and a value of 50
			// give 25. A total of 0 returns 0 rather than dividing.
			double total = table[RowCount-1, ColumnCount-1].GetResult();
			return total != 0 
				? 100 * value/ total
				: 0;
		}
	}
}
