using System.IO;
using Superiority.Core;
using Xunit;

public class ConfigurationManagerTests
{
	[Fact]
	public void SavesAndLoadsBackSettingsOptionsAndFilters()
	{
		ConfigurationManager saved = new ConfigurationManager
		{
			Configuration = new BnetConfiguration { Username = "Zeratul", Password = "pw", BNLS = "bnls.host", Server = "bnet.host", Product = "W3XP", CDKey = "ABC", HomeChannel = "Op Home" },
			AutoConnect = true,
			ChanUser = true,
		};
		saved.Filters.Add(new IndivFilter { Name = "spam*" });
		saved.SaveConfiguration("roundtrip");

		ConfigurationManager loaded = ConfigurationManager.LoadConfiguration("roundtrip");
		BnetConfiguration config = (BnetConfiguration)loaded.Configuration;
		Assert.Equal(new[] { "Zeratul", "pw", "bnls.host", "bnet.host", "W3XP", "ABC", "Op Home" },
			new[] { config.Username, config.Password, config.BNLS, config.Server, config.Product, config.CDKey, config.HomeChannel });
		Assert.Equal(new[] { true, false, true }, new[] { loaded.AutoConnect, loaded.JoinLeave, loaded.ChanUser });
		Assert.Equal("spam*", Assert.Single(loaded.Filters).Name);
	}

	[Fact]
	public void LoadingAMissingOrBrokenProfileThrows()
	{
		Assert.ThrowsAny<FileNotFoundException>(() => ConfigurationManager.LoadConfiguration("missing"));
		Directory.CreateDirectory("Profiles");
		File.WriteAllText(Path.Combine("Profiles", "broken.xml"), "<ConfigurationManager><AutoConnect>");
		Assert.ThrowsAny<System.InvalidOperationException>(() => ConfigurationManager.LoadConfiguration("broken"));
	}
}
