namespace JalveVex.Olap
{
	// SKELETON: written with the DataCube issue.
	public class RelatedDataCubeView : DataCubeView
	{
		public RelatedDataCubeView( DataCubeRowView row ) { }
	}
}
