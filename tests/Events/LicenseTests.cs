/*
 * Checks that a FeaturesValidator over a LicenseManager holding no license refuses licensed
 * features. Both callbacks record any feature ids offered for purchase.
 */
using System.Collections.Generic;
using Dialog_API;
using ManagedInterfaces;
using Xunit;

namespace VelraTix.Tests.Events
{
    public class LicenseTests
    {
        [Fact]
        public void UnlicensedRefusesLicensedFeatureAndOffersBuyNow()
        {
            var offered = new List<int>();
            var features = new FeaturesValidator(new LicenseManager(offered.Add, p => { }), offered.Add);

            Assert.False(features.isFeatureAllowed(EnumTormeraFeatures.SERVERSIDE_WISHLIST_FULLFILLMENT, false));
            Assert.Empty(offered);
            Assert.False(features.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT, true));
            Assert.Equal(new List<int> { (int)eTormeraFeatures.RadioRipping }, offered);
            Assert.False(features.doMusicRocketStandardCheck());
        }
    }
}
