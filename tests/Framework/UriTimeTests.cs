using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.asset;
using Xunit;

namespace Tests.Framework
{
	public class UriTimeTests
	{
		[Fact]
		public void MailAndNewsLinksParseAsTheOpenersReadThem()
		{
			// A mail body: the image URL's query is its version; the link opens a notice popup
			// (UriExecuteControl.OpenPopup reads uri.Query).
			WWWFile.DownloadPath image;
			Uri link;
			string body;
			// In the XML attribute, &amp; becomes &. The title is percent-encoded UTF-8, and the +
			// in msg must decode to a space.
			MessageControl.ReadXML(5, "<m><img src=\"http://cdn.example/m5.png?v=3\" href=\"ss://popup1?icon=i1&amp;title=%EC%95%88%EB%85%95&amp;msg=Hello+World&amp;btnok=OK\"/><text>hi</text></m>", out image, out link, out body);
			Assert.Equal("v=3", WWWFile_DownloadPathExternalInterface.Version(image));
			Dictionary<string, string> map = UriQuery.ExtractKeyValues(link.Query);
			Assert.Equal(new[] { "i1", "안녕", "Hello World", "OK" }, new[] { map["icon"], map["title"], map["msg"], map["btnok"] });

			// A news link to a full-image popup: the image URL carries its own version query.
			NewsControl.Data news = new NewsControl.Data(new NewsData { uri = "ss://fullpopup1?imageurl=" + Uri.EscapeDataString("http://cdn.example/full.png?v=9") + "&file=ev1&link=ss://store?type=cardpack" });
			map = UriQuery.ExtractKeyValues(news.Uri.Query);
			Assert.Equal("v=9", UriQuery.ExtractQueryText(map["imageurl"]));
			Assert.Equal("ev1", map["file"]);
			Assert.Equal("cardpack", UriQuery.ExtractKeyValues(new Uri(map["link"]).Query)["type"]);
			// A URI without a query gives an empty map, and a URL without a query gives an empty
			// version text.
			Assert.Empty(UriQuery.ExtractKeyValues(new Uri("ss://postbox").Query));
			Assert.Equal("", UriQuery.ExtractQueryText("http://cdn.example/plain.png"));
		}

		[Fact]
		public void EpochMsConvertBothWaysAndBoundTheDisplayTerm()
		{
			// 1700000000123 ms is 2023-11-14 22:13:20.123 UTC.
			long ms = 1700000000123;
			DateTime t = ms.MsToDateTime();
			Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, 123, DateTimeKind.Utc), t.ToUniversalTime());
			Assert.Equal(ms, t.DateTimeToUnixTimeMs());
			// The conversion back gives the same ms whether the DateTime is local or UTC.
			Assert.Equal(ms, t.ToUniversalTime().DateTimeToUnixTimeMs());
			// MsToSec truncates, dropping the 123 ms.
			Assert.Equal(1700000000L, ms.MsToSec());

			// NewsControl.Data shows a news item from 5 s after its start to 5 s before its end.
			NewsControl.Data news = new NewsControl.Data(new NewsData { uri = "ss://postbox", timeStartAt = ms, timeEndAt = ms + 60000 });
			// For a 60 s term, the item shows from second 5 and stops at second 55. The start is
			// inclusive and the end is not.
			Assert.Equal(new[] { false, true, true, false }, new[] { news.IsDisplayed(t.AddSeconds(4.9)), news.IsDisplayed(t.AddSeconds(5)), news.IsDisplayed(t.AddSeconds(54.9)), news.IsDisplayed(t.AddSeconds(55)) });
			// Without an end time, the item stays displayed indefinitely.
			news = new NewsControl.Data(new NewsData { uri = "ss://postbox", timeStartAt = ms });
			Assert.True(news.IsDisplayed(t.AddYears(50)));
			// A default Term is invalid and contains no instant.
			Assert.False(default(Term).IsValid);
			Assert.False(default(Term).Contains(t));
		}

		[Fact]
		public void EmailCheckAcceptsAnAddressAndRejectsMalformedOnes()
		{
			Assert.True("player.one+ss@mail.example.com".IsValidEmail());
			// A domain without a dot is rejected.
			Assert.False("player@localhost".IsValidEmail());
			Assert.False("player one@example.com".IsValidEmail());
			Assert.False("@example.com".IsValidEmail());
		}
	}
}
