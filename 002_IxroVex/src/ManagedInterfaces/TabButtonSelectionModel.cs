using System.Collections.Generic;

namespace ManagedInterfaces
{
	/// <summary>
	/// Which tabs this edition shows; the kernel builds it from the product's tabs less the hidden ones.
	/// </summary>
	public class TabButtonSelectionModel
	{
		private readonly HashSet<ETabButtonsSelection> validTabs;

		public TabButtonSelectionModel(IEnumerable<ETabButtonsSelection> validTabs)
		{
			this.validTabs = new HashSet<ETabButtonsSelection>(validTabs);
		}

		public bool isValidTabSelection(ETabButtonsSelection tab)
		{
			return validTabs.Contains(tab);
		}
	}
}
