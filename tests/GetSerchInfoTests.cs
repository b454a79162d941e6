/*
 * Tests GetSerchInfo against a local Python stub site, sending all web requests through it as a
 * proxy. xUnit builds a new instance per test, so each test starts its own stub in the constructor
 * and kills it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using Xunit;

namespace GalroLix.Serch.LaoDiaoWang.Tests
{
    public class GetSerchInfoTests : IDisposable
    {
        private Process Sites;

        /// <summary>
        /// 启动 stubs/sites.py 并作为代理
        /// </summary>
        public GetSerchInfoTests()
        {
            this.Sites = Process.Start(new ProcessStartInfo("python3", "sites.py 0") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true });
            // Blocks until the stub writes its first output line, which is used as the proxy port;
            // DefaultWebProxy is process-wide, so GetSerchInfo's requests reach the stub.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + this.Sites.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            this.Sites.Kill();
        }

        [Fact]
        public void GetSerchReturnsTitleAndBtUrlPerHit()
        {
            List<List<string>> expected = new List<List<string>>
            {
                new List<string> { "月光 Story", "bt://3F786850E387550FDAB836ED7E6DC881DE23001B/1" },
                new List<string> { "Live 月光 Concert", "bt://89E6C98D92887913CADF06B2ADB97F26CDE4849B/0" },
            };
            Assert.Equal(expected, new GetSerchInfo().GetSerch("月光"));
        }

        [Fact]
        public void GetSerchWithoutHitReturnsEmptyList()
        {
            Assert.Empty(new GetSerchInfo().GetSerch("nothing"));
        }

        [Fact]
        public void GetSerchSkipsHitWhoseTorrentHoldsNoVideo()
        {
            List<List<string>> hits = new GetSerchInfo().GetSerch("o");
            // Only titles are compared, in order, and they match those of the first test.
            Assert.Equal(new List<string> { "月光 Story", "Live 月光 Concert" }, hits.ConvertAll(hit => hit[0]));
        }

        [Fact]
        public void GetChildUrlReturnsTheLinkAlone()
        {
            // The link is expected back unchanged as the sole entry.
            Assert.Equal(new List<string> { "bt://AB/0" }, new GetSerchInfo().GetChildUrl("bt://AB/0"));
        }
    }
}
