/*
 * Setting HideDuplicates notifies and then calls Filters.updateDuplicatesFilters, so Filters must
 * be assigned first.
 */
using ManagedInterfaces;

namespace MOP
{
	public class MopCommonFiltersViewModel: BindableObject
	{
		public MoFiltersViewModel Filters { get; set; }

		protected bool hideDuplicates = true;
		public bool HideDuplicates
		{
			set
			{
				hideDuplicates = value;
				Notify("HideDuplicates");
				Filters.updateDuplicatesFilters();
			}
			get { return hideDuplicates; }
		}
	}
}
