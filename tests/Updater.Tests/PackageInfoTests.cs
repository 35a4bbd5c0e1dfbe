/*
 * Checks that PackageInfo.Create reads every field of update.xml and creates the target folder. It
 * also checks that an update is offered only when the feed's version is newer than the local one.
 */
using System.IO;
using Updater.Core;
using Xunit;

namespace Updater.Tests
{
    public class PackageInfoTests
    {
        [Fact]
        public void CreateReadsTheFeedAndComparesVersions()
        {
            string target = Path.Combine(Feed.TempFolder(), "app");
            PackageInfo info = Feed.Package("1.0.0.0", "1.2.0.0", "http://127.0.0.1/pack.zip", target);

            Assert.Equal("新版本", info.Subject);
            Assert.Equal("Client", info.AppName);
            Assert.Equal("1.2.0.0", info.LatestVersion.ToString());
            Assert.Equal("Client 1.2.0.0", info.FriendlyVersionName);
            Assert.Equal("http://127.0.0.1/pack.zip", info.PackUrl);
            Assert.Equal("<p>notes</p>", info.Description);
            Assert.True(info.UpdateAvailable);
            Assert.True(Directory.Exists(target));

            Assert.False(Feed.Package("1.2.0.0", "1.2.0.0", "", target).UpdateAvailable);
        }
    }
}
