/*
 * Public edit that sets an InternalFilterModel's Backward to a stored IZoneDetail. The constructor
 * accepts any ISegmentIndex and casts it, so an object of another type fails with
 * InvalidCastException at construction, not at Execute.
 */
namespace s4sogll
{
	public class PathLinkEdit : s4ob.IBoxView
	{
		private readonly IZoneDetail zoneDetail;
		private readonly InternalFilterModel target;

		public PathLinkEdit(IZoneDetail zoneDetail, ISegmentIndex assignedGLL)
		{
			this.zoneDetail = zoneDetail;
			target = (InternalFilterModel) assignedGLL;
		}

		public string Name => throw new System.NotSupportedException();

		public bool CanExecute => true;

		public bool CanMerge => false;

		public void Execute()
		{
			target.Backward = zoneDetail;
		}

		public void Undo()
		{
			throw new System.NotSupportedException();
		}

		public s4ob.IBoxView MergeWith(s4ob.IBoxView other)
		{
			throw new System.NotSupportedException();
		}
	}
}
