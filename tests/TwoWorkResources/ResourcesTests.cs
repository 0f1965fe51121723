using System.Collections.Generic;
using System.Drawing;
using Xunit;
using Res = _2WorkResources.Resources;

namespace Tests.TwoWorkResources
{
    public class ResourcesTests
    {
        [Fact]
        public void HandsOutEachNamedResource()
        {
            foreach (var sound in new[] { "error", "notice", "notify" })
                Assert.True(Res.GetStream(sound).Length > 44);
            foreach (var image in new[] { "toezicht.gif", "v0", "v1" })
                Assert.IsAssignableFrom<Image>(Res.GetImage(image));
            Assert.Contains("[&inhoud]", Res.GetContent("wusbrief"));
            Assert.Contains("body", Res.GetObject("VelravexStyleSheet").ToString());
            Assert.Contains("toezicht.gif", Res.GetResourcesImageDict().Keys);
        }

        [Fact]
        public void UnknownNameThrowsOrGivesNull()
        {
            Assert.Throws<KeyNotFoundException>(() => Res.GetString("7zip"));
            Assert.Throws<KeyNotFoundException>(() => Res.GetImage("nothing"));
            Assert.Throws<KeyNotFoundException>(() => Res.GetStream("nothing"));
            Assert.Null(Res.GetContent("nothing"));
            Assert.Null(Res.GetObject(""));
            Res.PlaySound("nothing");
        }
    }
}
