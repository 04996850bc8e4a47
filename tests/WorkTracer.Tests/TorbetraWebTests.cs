using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using CyraTia.DataBase;
using Torbetra.Web;
using Torbetra.Web.Controls;
using Xunit;

namespace WorkTracer.Tests
{
	public class TorbetraWebTests
	{
		// A request of the web server that keeps the response body.
		class Request : SimpleWorkerRequest
		{
			public MemoryStream Body = new MemoryStream();
			public Request(string query) : base("/", Path.GetTempPath(), "", query, TextWriter.Null) { }
			public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }
		}

		// Runs a request with the query through ImageSecurity as the web server would.
		static Bitmap Serve(string query)
		{
			Request request = new Request(query);
			HttpContext.Current = new HttpContext(request);
			try
			{
				new ImageSecurity().ProcessRequest(HttpContext.Current);
				HttpContext.Current.Response.Flush();
			}
			finally
			{
				HttpContext.Current = null;
			}
			return new Bitmap(new MemoryStream(request.Body.ToArray()));
		}

		// Pixels that are not background: the noise, which is the same for any text, and the drawn text.
		// Noise, colours and fonts are random; the four letters of a code give clearly more ink than
		// the one letter that the handler draws when it has no code.
		static int Ink(Bitmap image)
		{
			int ink = 0;
			for (int x = 0; x < image.Width; x++)
				for (int y = 0; y < image.Height; y++)
				{
					Color c = image.GetPixel(x, y);
					if (255 - Math.Min(c.R, Math.Min(c.G, c.B)) > 12)
						ink++;
				}
			image.Dispose();
			return ink;
		}

		// The generator's URL as query: name=value pairs of height and code. Its first piece, before the width,
		// and its last character are hidden strings that give no URL text: the width does not reach the handler,
		// and the last character, which would spoil the code, is left off (README).
		static string Generate(out string text)
		{
			HttpContext.Current = new HttpContext(new Request(""));
			string url;
			AntiSpamImage.Generate(160, 40, out text, out url);
			HttpContext.Current = null;
			return url.Substring(0, url.Length - 1);
		}

		[Fact]
		public void HandlerDrawsTheCodeTheGeneratorStoredInTheRequestedHeight()
		{
			int code = 0, none = 0;
			for (int i = 0; i < 10; i++)
			{
				string text;
				string query = Generate(out text);
				Assert.Equal(4, text.Length);
				Bitmap image = Serve(query);
				Assert.Equal(40, image.Height);
				code += Ink(image);
				none += Ink(Serve(query.Substring(0, query.LastIndexOf('&'))));
			}
			Assert.True(code > none * 1.25, code + " " + none);
			string t;
			string generated = Generate(out t);
			Assert.Equal(50, Serve(generated.Replace("=40&", "=0&")).Height);
			Assert.Equal(50, Serve(generated.Replace("=40&", "=5000&")).Height);
			Assert.Equal(16, Serve(generated.Replace("=40&", "=16&")).Height);
		}

		[Fact]
		public void WrongCodeIsRefused()
		{
			int code = 0, wrong = 0;
			for (int i = 0; i < 10; i++)
			{
				string text;
				string query = Generate(out text);
				code += Ink(Serve(query));
				wrong += Ink(Serve(query.Substring(0, query.Length - 3)));
			}
			Assert.True(code > wrong * 1.25, code + " " + wrong);
		}

		// A request context as the web server makes it, with a session when one is given.
		static HttpContext Context(string cookie, bool session)
		{
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".appPath", Path.GetTempPath());
			Request request = new Request("");
			HttpContext context = new HttpContext(request);
			if (cookie != null)
				context.Request.Cookies.Add(new HttpCookie(cookie.Split('=')[0], cookie.Split('=')[1]));
			if (session)
				SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("1", new SessionStateItemCollection(),
					new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			return context;
		}

		[Fact]
		public void CurrentUserIsKeptInTheSessionUntilCleared()
		{
			HttpContext.Current = Context(null, true);
			User user = new User();
			WebTools.SetCurrentUserToSession(user);
			Assert.Same(user, WebTools.GetCurrentUserFromSession());
			WebTools.ClearCurrentUserFromSession();
			Assert.Null(WebTools.GetCurrentUserFromSession());
			HttpContext.Current = Context(null, false);
			WebTools.SetCurrentUserToSession(user);
			Assert.Null(WebTools.GetCurrentUserFromSession());
			HttpContext.Current = null;
		}

		[Fact]
		public void CultureCodeIsKeptInTheSessionAndInACookieForTheNextVisit()
		{
			HttpContext.Current = Context(null, true);
			WebTools.SetCurrentCultureToSession(9);
			Assert.Equal(9, WebTools.GetCurrentCultureFromSession());
			HttpCookie cookie = HttpContext.Current.Response.Cookies[0];
			Assert.Equal("9", cookie.Value);
			Assert.True(cookie.Expires > DateTime.Now.AddDays(6));
			WebTools.ClearCurrentCultureFromSession();
			// the browser is told to drop its cookie: it comes back expired
			HttpCookie expired = HttpContext.Current.Response.Cookies[0];
			Assert.Equal(cookie.Name, expired.Name);
			Assert.True(expired.Expires < DateTime.Now);
			Assert.Equal(25, WebTools.GetCurrentCultureFromSession());
			HttpContext.Current = Context(cookie.Name + "=" + cookie.Value, false);
			Assert.Equal(9, WebTools.GetCurrentCultureFromSession());
			HttpContext.Current = Context(cookie.Name + "=7", true);
			WebTools.InitCultureToSession("unknown");
			Assert.Equal(7, WebTools.GetCurrentCultureFromSession());
			HttpContext.Current = Context(cookie.Name + "=3", false);
			Assert.Equal(25, WebTools.GetCurrentCultureFromSession());
			HttpContext.Current = null;
		}

		[Fact]
		public void ATokenRemovedFromTheCacheBeforeItExpiresIsAddedBack()
		{
			HttpContext.Current = Context(null, false);
			try
			{
				object value = new object();
				CacheEx.AddHigh(CyraTia.WebDefine.CookieName.Token + "1", value, 30);
				// evicted where no request runs
				HttpContext request = HttpContext.Current;
				HttpContext.Current = null;
				request.Cache.Remove(CyraTia.WebDefine.CookieName.Token + "1");
				HttpContext.Current = request;
				Assert.Same(value, CacheEx.Get(CyraTia.WebDefine.CookieName.Token + "1"));
			}
			finally
			{
				HttpContext.Current = null;
			}
		}

		[Fact]
		public void TheServersManifestTurnsOnTheDeployFileExtension()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "<assembly><application mapFileExtensions=\"on\" /></assembly>");
			object[] args = { file, null, null, null, false, null };
			Assert.True((bool)typeof(AppDownloader).GetMethod("ParseManifestFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(new AppDownloader("http://localhost", "app.application", Path.GetTempPath()), args));
			File.Delete(file);
			Assert.True((bool)args[4]);

			// a file the server keeps as name.deploy is saved under its own name
			string server = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			string local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			File.WriteAllText(Path.Combine(server, "app.exe.deploy"), "program");
			AppDownloader downloader = new AppDownloader(new Uri(server).AbsoluteUri, "app.application", local);
			((System.Collections.Generic.List<string>)typeof(AppDownloader).GetField("m_fileList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(downloader)).Add("app.exe");
			args = new object[] { true, new System.Net.WebClient(), "" };
			Assert.True((bool)typeof(AppDownloader).GetMethod("DownloadFiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(downloader, args));
			Assert.Equal("program", File.ReadAllText(Path.Combine(local, "app.exe")));
			Directory.Delete(server, true);
			Directory.Delete(local, true);
		}

		[Fact]
		public void ChartItemsAreAddedFoundAndRemoved()
		{
			WebChart chart = new WebChart();
			WebChartItem first = new WebChartItem(), second = new WebChartItem(), third = new WebChartItem();
			Assert.Equal(0, chart.Items.Add(first));
			Assert.Equal(1, chart.Items.Add(third));
			chart.Items.Insert(1, second);
			Assert.Same(second, chart.Items[1]);
			Assert.Equal(2, ((IList)chart.Items).IndexOf(third));
			((IList)chart.Items).Remove(second);
			chart.Items.RemoveAt(0);
			Assert.Same(third, Assert.Single(chart.Items));
			Assert.False(((IList)chart.Items).Contains(first));
		}
	}
}
