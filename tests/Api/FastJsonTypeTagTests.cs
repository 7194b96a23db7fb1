using jData.broadcast;
using jData.broadcast.radio;
using Xunit;

namespace VelraTix.Tests.Api
{
    public class FastJsonTypeTagTests
    {
        [Fact]
        public void TaggedListItemComesBackAsItsSubclass()
        {
            object view = fastJSON.JSON.Instance.ToObject("{\"$type\":\"jData.broadcast.radio.HomeListView\",\"basePath\":\"/b/\",\"data\":[{\"$type\":\"jData.broadcast.Genre\",\"text\":\"Rock\",\"genreUID\":\"g1\"},{\"text\":\"Plain\"}]}");

            HomeListView home = Assert.IsType<HomeListView>(view);
            Assert.Equal("g1", Assert.IsType<Genre>(home.data[0]).genreUID);
            Assert.IsType<jData.ListItem>(home.data[1]);
        }
    }
}
