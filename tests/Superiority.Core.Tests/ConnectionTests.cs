using System.Collections.Concurrent;
using BnetServer;
using Superiority.Core;
using Xunit;

// BNCSConnection against the stand-in of stubs/BnetServer, started once in this process.
public class ConnectionTests
{
	static ConnectionTests()
	{
		Server.Start();
	}

	private static void Save(string name, string product, string password = "secret", string cdKey = "ABCD-EFGH-12345", string host = "localhost", string channel = null)
	{
		new ConfigurationManager { Configuration = new BnetConfiguration { Username = name, Password = password, BNLS = host, Server = host, Product = product, CDKey = cdKey, HomeChannel = channel ?? "Chan-" + name } }.SaveConfiguration(name);
	}

	private class Client
	{
		public readonly BNCSConnection Connection = new BNCSConnection();
		private readonly BlockingCollection<string> events = new BlockingCollection<string>();

		public Client(string name, string product, string password = "secret", string cdKey = "ABCD-EFGH-12345", string host = "localhost")
		{
			Save(name, product, password, cdKey, host);
			Connection.ConnectionEnded += () => events.Add("ended");
			Connection.CDKeyCryptReturned += success => events.Add("cdkey " + success);
			Connection.AccountLogonPassed += result => events.Add("logon " + result);
			Connection.EnteredChattingEnvironment += (username, statstring) => events.Add("chat " + username + " " + statstring);
			Connection.JoinedChannel += channel => events.Add("channel " + channel);
			Connection.UserInChannel += (username, ping, flags, statstring) => events.Add("in " + username + " " + flags + " " + statstring);
			Connection.UserJoinedChannel += (username, ping, flags, statstring) => events.Add("join " + username + " " + flags + " " + statstring);
			Connection.UserLeftChannel += username => events.Add("left " + username);
			Connection.UserWhispered += (username, message) => events.Add("whisper from " + username + ": " + message);
			Connection.UserReceivedWhisper += (username, message) => events.Add("whisper to " + username + ": " + message);
			Connection.UserTalkedInChannel += (username, ping, flags, message) => events.Add("talk " + username + ": " + message);
			Connection.UserEmotedInChannel += (username, ping, flags, message) => events.Add("emote " + username + ": " + message);
			Connection.UserInformation += message => events.Add("info " + message);
			Connection.UserError += message => events.Add("error " + message);
			Connection.UserStatUpdate += (username, flags) => events.Add("flags " + username + " " + flags);
			Connection.UserProfileReturned += (location, description) => events.Add("profile " + location + "|" + description);
			Connection.Connect(name);
		}

		// Waits for the event, passing over the ones before it.
		public void Expect(params string[] wanted)
		{
			foreach (string e in wanted)
			{
				string got;
				do
				{
					Assert.True(events.TryTake(out got, 5000), "no event " + e);
				}
				while (got != e);
			}
		}
	}

	[Theory]
	[InlineData("newstar", "STAR", "RATS")]
	[InlineData("newwar3", "WAR3", "3RAW")]
	public void NewAccountLogsOnAndJoinsItsHomeChannel(string name, string product, string statstring)
	{
		new Client(name, product).Expect("logon 1", "logon 0", "chat " + name + " " + statstring, "channel Chan-" + name, "in " + name + " 2 " + statstring);
	}

	[Theory]
	[InlineData("pwstar", "STAR", "RATS")]
	[InlineData("pwwar3", "WAR3", "3RAW")]
	public void WrongPasswordEndsTheConnectionThatCanBeMadeAgain(string name, string product, string statstring)
	{
		new Client(name, product).Expect("channel Chan-" + name);
		Client client = new Client(name, product, "wrong");
		client.Expect("logon 2", "ended");
		Save(name, product);
		client.Connection.Connect(name);
		client.Expect("logon 0", "chat " + name + "#2 " + statstring);
	}

	[Fact]
	public void BadCDKeyEndsTheConnection()
	{
		new Client("badkey", "SEXP", cdKey: "123").Expect("cdkey False", "ended");
	}

	[Fact]
	public void ChatEventsReachTheClient()
	{
		Client first = new Client("first", "W2BN");
		first.Expect("channel Chan-first");
		Server.Command("join Chan-first bob D2DV");
		first.Expect("join bob 0 VD2D");
		Save("second", "W3XP", cdKey: "ABCDEFGHIJKLMNOPQRSTUVWXYZ", channel: "Chan-first");
		new BNCSConnection().Connect("second");
		first.Expect("join second 0 PX3W");
		Server.Command("talk bob hello there");
		Server.Command("emote bob waves");
		Server.Command("whisper second first psst");
		Server.Command("whisper first bob yo");
		Server.Command("info server news");
		Server.Command("error server trouble");
		Server.Command("op bob");
		Server.Command("leave bob");
		first.Expect("talk bob: hello there", "emote bob: waves", "whisper from second: psst", "whisper to bob: yo", "info server news", "error server trouble", "flags bob 2", "left bob");
	}

	[Fact]
	public void RequestProfileReturnsTheStoredProfile()
	{
		Client client = new Client("asker", "D2XP");
		client.Expect("channel Chan-asker");
		Server.Command("profile bob Irvine|Plays a lot");
		client.Connection.RequestProfile("bob");
		client.Expect("profile Irvine|Plays a lot");
	}

	[Fact]
	public void ConnectFailuresThrow()
	{
		Assert.Throws<ConnectionFailedException>(() => new Client("nowhere", "STAR", host: "127.0.0.2"));
		Assert.Throws<ConfigurationLoadException>(() => new BNCSConnection().Connect("no such profile"));
	}
}
