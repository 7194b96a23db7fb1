namespace ManagedInterfaces
{
	/// <summary>
	/// The radio tab's left side: column layout and navigation type.
	/// </summary>
	public interface IRadioLeftSideRestrictionConfig
	{
		int getColumnView();

		void setColumnView(int columnView);

		/// <summary>
		/// The name of the navigation type.
		/// </summary>
		string getRestrictionType();

		void setRestrictionType(string restrictionType);
	}
}
