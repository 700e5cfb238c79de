using System;
using System.Data;
using System.Globalization;
using System.Threading;
using JalveVex.Olap;
using JalveVex.Olap.Expressions;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class ExpressionTests
	{
		private static DataSite Site()
		{
			DataTable table = new DataTable();
			table.Columns.Add( "Name", typeof(string) );
			table.Columns.Add( "Qty", typeof(int) );
			table.Columns.Add( "Price", typeof(double) );
			table.Columns.Add( "When", typeof(DateTime) );
			table.Columns.Add( "Note", typeof(string) );
			table.Rows.Add( "ab", 3, 2.5, new DateTime( 2020, 5, 1 ), DBNull.Value );
			return new DataSite( table.DefaultView );
		}

		// As DataCube.GetValue evaluates a field.
		private static object Eval( string text, IExpressionSite site )
		{
			return new Field( "f", text ).ExpressionObject.Evaluate( typeof(object), site );
		}

		private static object Eval( string text )
		{
			return Eval( text, Site() );
		}

		private static void Fails( string text, IExpressionSite site )
		{
			Assert.Throws<ExpressionException>( () => Eval( text, site ) );
		}

		[Fact]
		public void FactExpressionOverRowGivesValueThatCastsToDouble()
		{
			object value = Eval( "Qty * Price + 1" );
			Assert.Equal( 8.5, value );
			// A bare name gives the column value as it is; DataCube then casts facts to double.
			object qty = Eval( "Qty" );
			Assert.Equal( 3, qty );
			Assert.Equal( 3.0, AtomExp.CastType( qty, typeof(double) ) );
			Assert.Equal( 2.5, AtomExp.CastType( "2.5", typeof(double) ) );
			Assert.Throws<ExpressionException>( () => AtomExp.CastType( "abc", typeof(double) ) );
			Assert.Throws<InvalidCastException>( () => AtomExp.CastType( DBNull.Value, typeof(double) ) );
		}

		[Fact]
		public void PrecedenceAndGrouping()
		{
			Assert.Equal( 7.0, Eval( "1 + 2 * 3" ) );
			Assert.Equal( 9.0, Eval( "(1 + 2) * 3" ) );
			Assert.Equal( 3.0, Eval( "10 - 4 - 3" ) );
			Assert.Equal( 2.0, Eval( "12 / 3 / 2" ) );
			Assert.Equal( 4.0, Eval( "7 % 4 + 1" ) );
			Assert.Equal( -4.0, Eval( "-2 * 3 + 2" ) );
			Assert.Equal( "3ab", Eval( "1 + 2 # Name" ) );
			Assert.Equal( true, Eval( "1 + 2 < 4 & 2 > 1" ) );
			Assert.Equal( true, Eval( "True | False & False" ) );
			Assert.Equal( false, Eval( "!False & False" ) );
			Assert.Equal( true, Eval( "!(1 > 2)" ) );
		}

		[Fact]
		public void ConstantsAndConcatenationIgnoreTheCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo( "de-DE" );
			try
			{
				Assert.Equal( 1.5, Eval( "1.5" ) );
				Assert.Equal( "2.5/1.5", Eval( "Price # '/' # 1.5" ) );
				Assert.Equal( 3.5, Eval( "1 + '2.5'" ) );
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			Assert.Equal( "it's", Eval( "'it''s'" ) );
			Assert.Equal( true, Eval( "True" ) );
			// DBNull is a value, not an unknown name.
			Assert.Equal( DBNull.Value, Eval( "Note" ) );
			Assert.Equal( "x", Eval( "Note # 'x'" ) );
		}

		[Fact]
		public void ComparisonsOrderLikeTypesDirectlyAndMixedOnesAsNumbers()
		{
			Assert.Equal( true, Eval( "Name < 'b'" ) );
			Assert.Equal( false, Eval( "Name > 'b'" ) );
			Assert.Equal( true, Eval( "Name = 'ab'" ) );
			Assert.Equal( true, Eval( "Qty = 3" ) );
			Assert.Equal( false, Eval( "Qty != 3" ) );
			Assert.Equal( true, Eval( "Qty <= 3 & Qty >= 3" ) );
			Assert.Equal( true, Eval( "'10' > 9" ) );
			Assert.Equal( false, Eval( "When < When" ) );
			Fails( "Name < 1", Site() );
		}

		[Fact]
		public void MemberAccessReadsPropertiesOfTheValue()
		{
			Assert.Equal( 2020, Eval( "When.Year" ) );
			Assert.Equal( 2.0, Eval( "Name.Length + 0" ) );
			Fails( "Name.Nope", Site() );
		}

		private class FunctionSite : IExpressionSite, IFunction
		{
			public object GetObject( string name )
			{
				return Site().GetObject( name );
			}

			public IFunction GetFunction( string name )
			{
				return name == "join" ? this : null;
			}

			public object Evaluate( string name, params object[] parameters )
			{
				return name + ":" + String.Join( ",", parameters );
			}
		}

		[Fact]
		public void CallsGoThroughTheSiteFunctions()
		{
			Assert.Equal( "join:ab,4,True", Eval( "join(Name, Qty + 1, True)", new FunctionSite() ) );
			Assert.Equal( "join:", Eval( "join()", new FunctionSite() ) );
			Fails( "other(1)", new FunctionSite() );
			// DataSite offers no functions.
			Fails( "join(1)", Site() );
		}

		[Fact]
		public void EveryFailureSurfacesAsExpressionException()
		{
			DataSite site = Site();
			foreach ( string text in new string[] { "", "  ", "Nope", "Name + 1", "When + 1", "Note * 2", "!Name",
				"1 +", "(1", "1 2", "Name.", "Name.1", "'abc", "1 $ 2", "f(1,", "f(1 2)" } )
			{
				Fails( text, site );
			}
			// An exception from the site itself: the cursor is past the last row.
			site.Next();
			Fails( "Qty", site );
		}
	}
}
