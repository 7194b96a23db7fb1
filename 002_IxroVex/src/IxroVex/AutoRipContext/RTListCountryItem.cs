using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Label item for a country.
    /// </summary>
    public class RTListCountryItem : RTListLabelItem
    {
        public RTListCountryItem(Country country)
            : base(country)
        {
        }
    }
}
