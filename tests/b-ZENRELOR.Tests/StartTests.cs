/*
 * Checks start-up defaults, the settings file round trip, and the message lookup that translates
 * Japanese keys.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace mivoTro.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowStartsWithSettingsAndEnglishMenus()
		{
			// The UI culture is set before the window is built so that its menus come out in
			// English.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			using (Focuser f = new Focuser())
			{
				Assert.Equal(4, f.OEMid);
				Assert.Equal(f.PCset.current.DEFloupe, f.ss);
				Assert.Equal("File", f.Menu.MenuItems[0].Text);
				Assert.Equal("Open electric focuser I/F", f.setting_menu_control.Text);
				f.Show();
				Assert.True(f.Visible);
			}
		}

		[Fact]
		public void SettingsAreSavedAndReadBack()
		{
			string file = Path.Combine(Dai1math.xml_path(), "b-ZENRELOR.xml");
			using (new TestSetup.Keep(file))
			{
				// Deleting the file first means the save creates it and the second PCsetting reads
				// only what was saved.
				File.Delete(file);
				PCsetting set = new PCsetting();
				set.current.DEFloupe = 140;
				set.current.windowposition = new System.Drawing.Point(33, 44);
				set.current.comments[2] = "M42";
				set.SaveAsXML("");
				PCsettings back = new PCsetting().current;
				Assert.Equal(140, back.DEFloupe);
				Assert.Equal(new System.Drawing.Point(33, 44), back.windowposition);
				Assert.Equal(new[] { "", "", "M42", "" }, back.comments);
				// v_ID was never set, so 20E1 comes from the defaults. With no file at all,
				// DEFloupe falls back to 100.
				Assert.Equal("20E1", back.v_ID);
				File.Delete(file);
				Assert.Equal(100, new PCsetting().current.DEFloupe);
			}
		}

		[Fact]
		public void LanguageGivesEnglishOrTheKey()
		{
			Language lc = new Language();
			lc.load_message("Language.dat");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			Assert.Equal("Exit", lc.get_message("終了"));
			// %r%n in a key becomes a CR LF pair, and an unknown key comes back unchanged.
			Assert.Equal("*Controller*\r\nnot connected", lc.get_message("*コントローラ*%r%n未接続"));
			Assert.Equal("未登録のキー", lc.get_message("未登録のキー"));
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
			Assert.Equal("終了", Language.get_string("終了"));
			Assert.Equal("ja", lc.current_language);
			// Restoring en-US keeps later tests on English text.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
		}
	}
}
