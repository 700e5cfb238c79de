using JalveVex.Olap;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class FieldTests
	{
		[Fact]
		public void SetCollapsedSetsOneLevelOrEveryLevelBelow()
		{
			FieldItem root = new FieldItem( null );
			FieldItem a = new FieldItem( "a" );
			FieldItem a1 = new FieldItem( "a1" );
			a1.ChildItems.Add( new FieldItem( "x", 0 ) );
			a.ChildItems.Add( a1 );
			root.ChildItems.Add( a );

			root.SetCollapsed( true, 2, false );
			Assert.False( a.Collapsed );
			Assert.True( a1.Collapsed );

			root.SetCollapsed( false, 1, true );
			Assert.False( a.Collapsed );
			Assert.False( a1.Collapsed );
		}
	}
}
